// Stand-in for Curvy's mesh generator (FluffyUnderware.Curvy.Generator): modules linked by slots; a renderer stand-in that only fills the volume mesh's UVs.
using System.Collections.Generic;
using System.Linq;
using FluffyUnderware.Curvy.Generator.Modules;
using FluffyUnderware.Curvy.Shapes;
using UnityEngine;
using UnityEngine.Rendering;

namespace FluffyUnderware.Curvy.Generator
{
    public enum CGKeepAspectMode { Off, ScaleU, ScaleV }

    public enum CGColliderEnum { None, Mesh, Box, Sphere }

    public class CGData
    {
    }

    public class CGVMesh : CGData
    {
        public Vector2[] UV = new Vector2[0];

        public int Count => UV.Length;
    }

    public class CGMaterialSettingsEx
    {
        public Vector2 UVOffset;
        public CGKeepAspectMode KeepAspect;
    }

    public class CGModuleInputSlot
    {
        public CGModuleOutputSlot Link;
    }

    public class CGModuleOutputSlot
    {
        internal CGData Data;

        public void LinkTo(CGModuleInputSlot input)
        {
            input.Link = this;
        }

        public T GetData<T>() where T : CGData => Data as T;
    }

    public class CGSlots<T> where T : new()
    {
        readonly Dictionary<string, T> slots = new Dictionary<string, T>();

        public T this[string name] => slots.TryGetValue(name, out T slot) ? slot : slots[name] = new T();
    }

    public abstract class CGModule : MonoBehaviour
    {
        public readonly CGSlots<CGModuleInputSlot> InputByName = new CGSlots<CGModuleInputSlot>();
        public readonly CGSlots<CGModuleOutputSlot> OutputByName = new CGSlots<CGModuleOutputSlot>();

        public CurvyGenerator Generator { get; internal set; }

        internal virtual void Process()
        {
        }
    }

    public class CurvyGenerator : MonoBehaviour
    {
        public bool AutoRefresh = true;
        readonly List<CGModule> modules = new List<CGModule>();

        /// <summary>
        /// Fixed at true in this stub; Curvy's generator reports true only after it has
        /// initialized.
        /// </summary>
        public bool IsInitialized => true;

        public static CurvyGenerator Create() => new GameObject("Curvy Generator").AddComponent<CurvyGenerator>();

        public T AddModule<T>() where T : CGModule
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(transform, false);
            var module = go.AddComponent<T>();
            module.Generator = this;
            modules.Add(module);
            return module;
        }

        public List<T> FindModules<T>(bool includeOnRequestProcessing = false) where T : CGModule => modules.OfType<T>().ToList();

        /// <summary>
        /// This stub ignores forceUpdate and only runs each module's Process in the order the
        /// modules were added, so unlike Curvy's refresh it builds no meshes.
        /// </summary>
        public void Refresh(bool forceUpdate = false)
        {
            foreach (var module in modules)
            {
                module.Process();
            }
        }
    }
}

namespace FluffyUnderware.Curvy.Generator.Modules
{
    public class InputSplinePath : CGModule
    {
        public CurvySpline Spline;
        public bool UseCache;
        public CurvySplineSegment StartCP;
        public CurvySplineSegment EndCP;
    }

    public class InputSplineShape : CGModule
    {
        public CurvyShape Shape;

        public T SetManagedShape<T>() where T : CurvyShape
        {
            var shape = gameObject.AddComponent<T>();
            Shape = shape;
            return shape;
        }
    }

    public class BuildShapeExtrusion : CGModule
    {
        public bool Optimize = true;
    }

    public class BuildVolumeMesh : CGModule
    {
        public bool Split;
        public List<CGMaterialSettingsEx> MaterialSetttings = new List<CGMaterialSettingsEx> { new CGMaterialSettingsEx() };
        readonly List<Material> materials = new List<Material>();

        public CGModuleOutputSlot OutVMesh => OutputByName["VMesh"];

        public void SetMaterial(int index, Material material)
        {
            while (MaterialSetttings.Count <= index)
            {
                MaterialSetttings.Add(new CGMaterialSettingsEx());
            }
            while (materials.Count <= index)
            {
                materials.Add(null);
            }
            materials[index] = material;
        }

        /// <summary>
        /// This stub only fills UVs, two per control point from StartCP to EndCP, with V set to the
        /// distance from the first point divided by the rectangle width. Curvy's BuildVolumeMesh
        /// also builds vertices and triangles.
        /// </summary>
        internal override void Process()
        {
            var path = Generator.FindModules<InputSplinePath>()[0];
            var rectangle = Generator.FindModules<InputSplineShape>().FirstOrDefault()?.Shape as CSRectangle;
            float width = rectangle != null && rectangle.Width > 0 ? rectangle.Width : 1;
            var cps = path.Spline.ControlPoints;
            int first = path.StartCP != null ? cps.IndexOf(path.StartCP) : 0;
            int last = path.EndCP != null ? cps.IndexOf(path.EndCP) : cps.Count - 1;
            Vector2 offset = MaterialSetttings[0].UVOffset;
            var uv = new Vector2[2 * (last - first + 1)];
            for (int i = first; i <= last; i++)
            {
                float v = offset.y + (cps[i].Distance - cps[first].Distance) / width;
                uv[2 * (i - first)] = new Vector2(offset.x, v);
                uv[2 * (i - first) + 1] = new Vector2(offset.x + 1, v);
            }
            OutVMesh.Data = new CGVMesh { UV = uv };
        }
    }

    /// <summary>
    /// This stub has no Process and creates nothing, unlike Curvy's CreateMesh, which makes mesh
    /// objects.
    /// </summary>
    public class CreateMesh : CGModule
    {
        public CGColliderEnum Collider = CGColliderEnum.Mesh;
        public ShadowCastingMode CastShadows = ShadowCastingMode.On;
        public bool ReceiveShadows = true;
    }
}

namespace FluffyUnderware.Curvy.Shapes
{
    public class CSRectangle : CurvyShape
    {
        public float Width = 1;
        public float Height = 1;
    }
}
