// Stand-in for BeamParam (this game's modified copy of the asset-store "Basic Beam Shot" beam settings): keeps Distance and LifeTime.
using UnityEngine;

public class BeamParam : MonoBehaviour
{
    public float Distance;
    public float LifeTime;

    public void SetBeamParam(BeamParam param)
    {
        Distance = param.Distance;
        LifeTime = param.LifeTime;
    }
}
