// Stand-in for the FMOD low-level types the game uses (FMOD Studio API): RESULT, VECTOR, ATTRIBUTES_3D.
namespace FMOD
{
    public enum RESULT
    {
        OK,
        /// <summary>
        /// ERR_INVALID_HANDLE is 1 here, but in FMOD 1 is ERR_BADCOMMAND, so numeric values don't
        /// carry over.
        /// </summary>
        ERR_INVALID_HANDLE
    }

    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR velocity;
        public VECTOR forward;
        public VECTOR up;
    }
}
