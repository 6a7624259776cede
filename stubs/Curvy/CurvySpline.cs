// Stand-in for Curvy Splines (FluffyUnderware.Curvy): Catmull-Rom splines of child control points and a controller moving along them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySpline : MonoBehaviour
    {
        /// <summary>
        /// Each segment is sampled at this fixed count, and lengths are summed over the straight
        /// chords between samples, whereas Curvy sets its sampling through the spline's cache
        /// density.
        /// </summary>
        const int Steps = 8;
        readonly List<CurvySplineSegment> cps = new List<CurvySplineSegment>();
        Vector3[] keys = new Vector3[0];
        Quaternion[] keyRotations = new Quaternion[0];
        Vector3[] points;
        float[] distances;
        int checkedFrame = -1;
        bool dirty = true;

        public bool IsInitialized { get; private set; }

        public IList<CurvySplineSegment> ControlPoints => cps;

        public int ControlPointCount => cps.Count;

        public float Length
        {
            get
            {
                Validate();
                return distances[distances.Length - 1];
            }
        }

        void Start()
        {
            IsInitialized = true;
        }

        public CurvySplineSegment Add() => InsertAfter(null);

        public CurvySplineSegment InsertAfter(CurvySplineSegment controlPoint)
        {
            var go = new GameObject("CP" + cps.Count.ToString("D4"));
            go.transform.SetParent(transform, false);
            var cp = go.AddComponent<CurvySplineSegment>();
            cp.Spline = this;
            cps.Insert(controlPoint == null ? cps.Count : cps.IndexOf(controlPoint) + 1, cp);
            dirty = true;
            return cp;
        }

        public void Refresh()
        {
            Validate();
        }

        public Vector3 InterpolateByDistance(float distance)
        {
            Validate();
            return PositionAt(IndexAt(distance));
        }

        public float GetNearestPointTF(Vector3 point)
        {
            Validate();
            float best = float.MaxValue, x = 0;
            for (int i = 0; i < points.Length - 1; i++)
            {
                Vector3 a = points[i], ab = points[i + 1] - a;
                float f = ab.sqrMagnitude > 0 ? Math.Clamp(Vector3.Dot(point - a, ab) / ab.sqrMagnitude, 0, 1) : 0;
                float d = (a + ab * f - point).sqrMagnitude;
                if (d < best)
                {
                    best = d;
                    x = i + f;
                }
            }
            return points.Length > 1 ? x / (points.Length - 1) : 0;
        }

        public Quaternion GetOrientationFast(float tf)
        {
            Validate();
            return RotationAt(tf * (points.Length - 1));
        }

        internal void Remove(CurvySplineSegment cp)
        {
            cps.Remove(cp);
            dirty = true;
        }

        internal void SetDirty()
        {
            dirty = true;
        }

        internal float DistanceOf(CurvySplineSegment cp)
        {
            Validate();
            return distances[cps.IndexOf(cp) * Steps];
        }

        internal float LengthOf(CurvySplineSegment cp)
        {
            Validate();
            int i = cps.IndexOf(cp);
            return i < cps.Count - 1 ? distances[(i + 1) * Steps] - distances[i * Steps] : 0;
        }

        internal void Place(Transform target, float distance)
        {
            Validate();
            float x = IndexAt(distance);
            target.position = PositionAt(x);
            target.rotation = RotationAt(x);
        }

        void Validate()
        {
            if (!dirty && checkedFrame == Time.frameCount)
            {
                return;
            }
            checkedFrame = Time.frameCount;
            dirty |= keys.Length != cps.Count;
            for (int i = 0; !dirty && i < cps.Count; i++)
            {
                dirty = cps[i].transform.position != keys[i] || cps[i].transform.rotation != keyRotations[i];
            }
            if (dirty)
            {
                Build();
                dirty = false;
            }
        }

        void Build()
        {
            int n = cps.Count;
            keys = new Vector3[n];
            keyRotations = new Quaternion[n];
            for (int i = 0; i < n; i++)
            {
                keys[i] = cps[i].transform.position;
                keyRotations[i] = cps[i].transform.rotation;
            }
            points = new Vector3[Math.Max(n - 1, 0) * Steps + 1];
            distances = new float[points.Length];
            points[points.Length - 1] = n > 0 ? keys[n - 1] : transform.position;
            for (int s = 0; s < n - 1; s++)
            {
                for (int k = 0; k < Steps; k++)
                {
                    // The spline is always open and always uses Catmull-Rom, with the end control
                    // points standing in for the missing neighbours; Curvy also offers closed
                    // splines and other interpolation types.
                    points[s * Steps + k] = CatmullRom(keys[Math.Max(s - 1, 0)], keys[s], keys[s + 1], keys[Math.Min(s + 2, n - 1)], k / (float)Steps);
                }
            }
            for (int i = 1; i < points.Length; i++)
            {
                distances[i] = distances[i - 1] + Vector3.Distance(points[i - 1], points[i]);
            }
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
            => (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (t * t) + (p1 * 3f - p0 - p2 * 3f + p3) * (t * t * t)) * 0.5f;

        float IndexAt(float distance)
        {
            int last = distances.Length - 1;
            distance = Math.Clamp(distance, 0, distances[last]);
            int i = Array.BinarySearch(distances, distance);
            if (i >= 0)
            {
                return i;
            }
            i = ~i;
            if (i > last)
            {
                return last;
            }
            float span = distances[i] - distances[i - 1];
            return i - 1 + (span > 0 ? (distance - distances[i - 1]) / span : 0);
        }

        Vector3 PositionAt(float x)
        {
            if (points.Length < 2)
            {
                return points[0];
            }
            int i = Math.Clamp((int)x, 0, points.Length - 2);
            return points[i] + (points[i + 1] - points[i]) * Math.Clamp(x - i, 0, 1);
        }

        Quaternion RotationAt(float x)
        {
            if (points.Length < 2)
            {
                return keys.Length > 0 ? keyRotations[0] : transform.rotation;
            }
            int i = Math.Clamp((int)x, 0, points.Length - 2);
            float sx = x / Steps;
            int s = Math.Clamp((int)sx, 0, keys.Length - 2);
            Vector3 up0 = keyRotations[s] * Vector3.up, up1 = keyRotations[s + 1] * Vector3.up;
            return Quaternion.LookRotation(points[i + 1] - points[i], up0 + (up1 - up0) * Math.Clamp(sx - s, 0, 1));
        }
    }

    public class CurvySplineSegment : MonoBehaviour
    {
        /// <summary>
        /// Stored but never read here, whereas Curvy uses orientation anchors to shape how the
        /// spline's orientation is computed.
        /// </summary>
        public bool OrientationAnchor;

        public CurvySpline Spline { get; internal set; }

        public Vector3 position
        {
            get => transform.position;
            set
            {
                transform.position = value;
                Spline.SetDirty();
            }
        }

        public Vector3 localPosition
        {
            get => transform.localPosition;
            set
            {
                transform.localPosition = value;
                Spline.SetDirty();
            }
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set
            {
                transform.rotation = value;
                Spline.SetDirty();
            }
        }

        public float Distance => Spline.DistanceOf(this);

        public float Length => Spline.LengthOf(this);

        public void Delete()
        {
            Spline.Remove(this);
            Destroy(gameObject);
        }
    }

    public class CurvyController : MonoBehaviour
    {
        public CurvySpline Spline;
        public float Speed;
        public float InitialPosition;

        public bool IsPlaying { get; private set; }

        public float AbsolutePosition { get; set; }

        public float Position
        {
            get => AbsolutePosition;
            // Position is the same as AbsolutePosition here, while Curvy's controller reads it by
            // its position mode, either relative or in world units.
            set => AbsolutePosition = value;
        }

        public void Play()
        {
            IsPlaying = true;
        }

        public void Stop()
        {
            IsPlaying = false;
        }

        void Update()
        {
            if (!IsPlaying || Spline == null || Spline.ControlPointCount == 0)
            {
                return;
            }
            // InitialPosition is never applied, and the position always clamps at the ends;
            // Curvy's controller starts from InitialPosition and also offers loop and ping-pong
            // clamping.
            AbsolutePosition = Math.Clamp(AbsolutePosition + Speed * Time.deltaTime, 0, Spline.Length);
            Spline.Place(transform, AbsolutePosition);
        }
    }

    public class CurvyShape : MonoBehaviour
    {
    }
}
