// Stand-in for FluffyUnderware DevTools (Curvy's helper library): RandomSign, TimeMeasure and inspector attributes.
using System;
using System.Diagnostics;

namespace FluffyUnderware.DevTools
{
    public static class DTUtility
    {
        public static float RandomSign() => UnityEngine.Random.value < 0.5f ? -1f : 1f;
    }

    public class TimeMeasure
    {
        readonly Stopwatch watch = new Stopwatch();

        /// <summary>
        /// The sample count is ignored and no elapsed time is exposed, unlike DevTools'
        /// TimeMeasure, which averages over that many samples.
        /// </summary>
        public TimeMeasure(int samples = 1)
        {
        }

        public void Start()
        {
            watch.Restart();
        }

        public void Stop()
        {
            watch.Stop();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class PositiveAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class MinAttribute : Attribute
    {
        public MinAttribute(float minValue, string label = "", string tooltip = "")
        {
        }
    }
}

namespace FluffyUnderware.DevTools.Extensions
{
    internal static class DTExtensionsPlaceholder
    {
    }
}

namespace FluffyUnderware.DevTools.MeshTools
{
    internal static class DTMeshToolsPlaceholder
    {
    }
}

namespace FluffyUnderware.DevTools.PhxMath
{
    internal static class DTPhxMathPlaceholder
    {
    }
}
