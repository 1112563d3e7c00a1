// Stand-in for Dreamteck.Splines.SplineComputer (Dreamteck Splines): a spline through control points with real math:
// Evaluate / EvaluatePosition at a percent, Project (percent of the nearest point), CalculateLength (arc length by sampling).
// The control points are given in WORLD space with SetPoints (Dreamteck's default space); the computer's transform is not used,
// so evaluating is safe from the game's track thread. Catmull-Rom by default (ends extended by mirroring), or Linear; an open
// spline of n points has n-1 segments, a closed one n (the last point joins the first). Percent is spread evenly over segments.
using System;
using UnityEngine;

namespace Dreamteck.Splines
{
    public class SplineComputer : MonoBehaviour
    {
        public enum Type
        {
            CatmullRom,
            Linear
        }

        public Type type = Type.CatmullRom;

        [SerializeField]
        private SplinePoint[] m_Points = new SplinePoint[0];
        [SerializeField]
        private bool m_Closed;

        public bool isClosed
        {
            get { return m_Closed; }
        }

        public void Close()
        {
            m_Closed = true;
        }

        public void SetPoints(SplinePoint[] points)
        {
            m_Points = (SplinePoint[])points.Clone();
        }

        // This game's addition to Dreamteck, called before the track thread evaluates the spline. The points are already
        // kept in world space, so there is nothing to prepare.
        public void SetUpTransform()
        {
        }

        private int Segments(SplinePoint[] points)
        {
            return m_Closed ? points.Length : points.Length - 1;
        }

        private Vector3 At(SplinePoint[] points, int index)
        {
            int n = points.Length;
            if (m_Closed)
            {
                return points[((index % n) + n) % n].position;
            }
            if (index < 0)
            {
                return points[0].position * 2f - points[1].position;
            }
            if (index >= n)
            {
                return points[n - 1].position * 2f - points[n - 2].position;
            }
            return points[index].position;
        }

        public SplineResult Evaluate(double percent)
        {
            SplinePoint[] points = m_Points;
            SplineResult result = new SplineResult();
            percent = Math.Max(0.0, Math.Min(1.0, percent));
            result.percent = percent;
            if (points.Length == 0)
            {
                return result;
            }
            if (points.Length == 1)
            {
                result.position = points[0].position;
                result.normal = points[0].normal;
                result.size = points[0].size;
                return result;
            }
            int segments = Segments(points);
            double x = percent * segments;
            int i = Math.Min((int)Math.Floor(x), segments - 1);
            float t = (float)(x - i);
            Vector3 p0 = At(points, i - 1);
            Vector3 p1 = At(points, i);
            Vector3 p2 = At(points, i + 1);
            Vector3 p3 = At(points, i + 2);
            Vector3 tangent;
            if (type == Type.Linear)
            {
                result.position = Vector3.Lerp(p1, p2, t);
                tangent = p2 - p1;
            }
            else
            {
                Vector3 a = 2f * p1;
                Vector3 b = p2 - p0;
                Vector3 c = 2f * p0 - 5f * p1 + 4f * p2 - p3;
                Vector3 d = -p0 + 3f * p1 - 3f * p2 + p3;
                result.position = 0.5f * (a + b * t + c * (t * t) + d * (t * t * t));
                tangent = 0.5f * (b + 2f * t * c + 3f * t * t * d);
                if (tangent.sqrMagnitude < 1e-12f)
                {
                    tangent = p2 - p1;
                }
            }
            result.direction = tangent.normalized;
            SplinePoint from = points[i % points.Length];
            SplinePoint to = points[(i + 1) % points.Length];
            Vector3 normal = Vector3.Lerp(from.normal, to.normal, t);
            result.normal = normal.sqrMagnitude > 1e-12f ? normal.normalized : Vector3.up;
            result.size = Mathf.Lerp(from.size, to.size, t);
            return result;
        }

        public Vector3 EvaluatePosition(double percent)
        {
            return Evaluate(percent).position;
        }

        // The percent of the point of the spline nearest to "point": sampled, then refined by a ternary search.
        public double Project(Vector3 point, double from = 0.0, double to = 1.0)
        {
            int samples = Math.Max(10, Math.Max(1, Segments(m_Points)) * 10);
            double step = (to - from) / samples;
            int best = 0;
            float bestDistance = float.MaxValue;
            for (int k = 0; k <= samples; k++)
            {
                float distance = (EvaluatePosition(from + k * step) - point).sqrMagnitude;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = k;
                }
            }
            double low = Math.Max(from, from + (best - 1) * step);
            double high = Math.Min(to, from + (best + 1) * step);
            for (int k = 0; k < 50; k++)
            {
                double m1 = low + (high - low) / 3.0;
                double m2 = high - (high - low) / 3.0;
                if ((EvaluatePosition(m1) - point).sqrMagnitude <= (EvaluatePosition(m2) - point).sqrMagnitude)
                {
                    high = m2;
                }
                else
                {
                    low = m1;
                }
            }
            return (low + high) * 0.5;
        }

        public float CalculateLength(double from = 0.0, double to = 1.0)
        {
            int samples = Math.Max(32, Math.Max(1, Segments(m_Points)) * 32);
            float length = 0f;
            Vector3 previous = EvaluatePosition(from);
            for (int k = 1; k <= samples; k++)
            {
                Vector3 current = EvaluatePosition(from + (to - from) * k / samples);
                length += Vector3.Distance(previous, current);
                previous = current;
            }
            return length;
        }
    }
}
