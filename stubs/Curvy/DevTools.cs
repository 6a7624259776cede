// Stand-in for FluffyUnderware DevTools (Curvy's helper library): RandomSign, TimeMeasure and inspector attributes.
using System;
using System.Diagnostics;
using System.Linq;

namespace FluffyUnderware.DevTools
{
    public static class DTUtility
    {
        public static float RandomSign() => UnityEngine.Random.value < 0.5f ? -1f : 1f;
    }

    public class TimeMeasure
    {
        readonly long[] ticks;
        readonly Stopwatch watch = new Stopwatch();
        int next, count;

        public TimeMeasure(int samples = 1)
        {
            ticks = new long[Math.Max(samples, 1)];
        }

        public double AverageMS => count == 0 ? 0 : ticks.Take(count).Average() * 1000.0 / Stopwatch.Frequency;

        public void Start()
        {
            watch.Restart();
        }

        public void Stop()
        {
            watch.Stop();
            ticks[next] = watch.ElapsedTicks;
            next = (next + 1) % ticks.Length;
            count = Math.Min(count + 1, ticks.Length);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class PositiveAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class MinAttribute : Attribute
    {
        public readonly float MinValue;

        public MinAttribute(float minValue, string label = "", string tooltip = "")
        {
            MinValue = minValue;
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
