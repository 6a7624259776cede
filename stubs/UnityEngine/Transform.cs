// Stand-in for the Unity engine (UnityEngine.Transform): not the real engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Quaternion rot = Quaternion.identity;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Quaternion localRotation
        {
            get { return rot; }
            set { rot = Fix(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return rot.eulerAngles; }
            set { rot = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentT is null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT is null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT is null ? rot : parentT.rotation * rot; }
            set { rot = parentT is null ? Fix(value) : Quaternion.Inverse(parentT.rotation) * Fix(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        /// <summary>
        /// Multiplies scales axis by axis and ignores rotation, unlike Unity, whose lossyScale
        /// accounts for rotated, non-uniformly scaled parents.
        /// </summary>
        public Vector3 lossyScale => parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Transform root => parentT is null ? this : parentT.root;
        public int childCount => children.Count;

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value); }
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            Attach(p);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            EngineHost.RefreshTree(gameObject);
        }

        internal void Attach(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }

        internal void CopyLocal(Transform source)
        {
            localPosition = source.localPosition;
            rot = source.rot;
            localScale = source.localScale;
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return children[index];
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t is null)
                {
                    return null;
                }
            }
            return t;
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? rotation * translation : translation;
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                rot = rot * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 w = rot * Vector3.Scale(localScale, p) + localPosition;
            return parentT is null ? w : parentT.TransformPoint(w);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parentT is null ? p : parentT.InverseTransformPoint(p);
            Vector3 l = Quaternion.Inverse(rot) * (q - localPosition);
            return new Vector3(Div(l.x, localScale.x), Div(l.y, localScale.y), Div(l.z, localScale.z));
        }

        // Iterates over a snapshot, so children may be destroyed or moved while looping.
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        static Quaternion Fix(Quaternion q) => q.x == 0f && q.y == 0f && q.z == 0f && q.w == 0f ? Quaternion.identity : q;
    }
}
