/*
 * One recorded sample of a ship's pose and the elapsed time, plus the list that JsonUtility
 * serializes for a ghost file.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public partial class GhostTimePoint {
    public Vector3 Position;
    public Quaternion Rotation;
    public float TimeStamp;
}

[System.Serializable]
public class GhostTimePointList {
    public List<GhostTimePoint> TimePoints;
}
