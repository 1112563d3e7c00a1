// Stand-in for Dreamteck.Splines.ObjectController (Dreamteck Splines): keeps its offset settings; it places no objects.
using UnityEngine;

namespace Dreamteck.Splines
{
    public class ObjectController : MonoBehaviour
    {
        public bool applyOffsetRotation;
        public bool applyOffsetScale;
        public Vector3 rotationOffset = Vector3.zero;
        public Vector3 scaleOffset = Vector3.one;
    }
}
