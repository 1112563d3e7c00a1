// Stand-in for Dreamteck.Splines.SplineResult and SplinePoint (Dreamteck Splines): a point on a spline and a control point.
using UnityEngine;

namespace Dreamteck.Splines
{
    public class SplineResult
    {
        public Vector3 position;
        public Vector3 normal = Vector3.up;
        public Vector3 direction = Vector3.forward;
        public float size = 1f;
        public double percent;

        public SplineResult()
        {
        }

        public SplineResult(SplineResult input)
        {
            position = input.position;
            normal = input.normal;
            direction = input.direction;
            size = input.size;
            percent = input.percent;
        }

        // The side direction, to the right of the direction with the normal as up.
        public Vector3 right
        {
            get { return Vector3.Cross(normal, direction).normalized; }
        }

        public Quaternion rotation
        {
            get { return direction == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(direction, normal); }
        }
    }

    [System.Serializable]
    public struct SplinePoint
    {
        public Vector3 position;
        public Vector3 normal;
        public float size;

        public SplinePoint(Vector3 position)
        {
            this.position = position;
            normal = Vector3.up;
            size = 1f;
        }
    }
}
