/*
 * Static helpers that interpolate between two points with a separate fraction along each of three
 * axes.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class LerpExtension
{

    /// <summary>
    /// Projects end minus start onto each normalized axis, scales each part by its fraction, and
    /// adds the sum to start. With world axes, start zero, end (10,4,0) and fractions 0.5, 1, 0,
    /// the result is (5,4,0).
    /// </summary>
    public static Vector3 LerpRelativeUnClamped(Vector3 start, Vector3 end, float percentageX, Vector3 X_Axis, float percentageY, Vector3 Y_Axis, float percentageZ, Vector3 Z_Axis)
    {


        Vector3 Diff = end - start;

        Vector3 vectorX = Vector3.Dot(Diff, X_Axis.normalized)*X_Axis.normalized * percentageX;
        Vector3 vectorY = Vector3.Dot(Diff, Y_Axis.normalized)*Y_Axis.normalized * percentageY;
        Vector3 vectorZ = Vector3.Dot(Diff, Z_Axis.normalized)*Z_Axis.normalized * percentageZ;

        Vector3 newLerp = (vectorX + vectorY + vectorZ) + start;

        return newLerp;
    }

    /// <summary>
    /// Same result, but each fraction is first clamped to the range 0 to 1.
    /// </summary>
    public static Vector3 LerpRelative(Vector3 start, Vector3 end, float percentageX, Vector3 X_Axis, float percentageY, Vector3 Y_Axis, float percentageZ, Vector3 Z_Axis)
    {
        return LerpRelativeUnClamped(start, end,
            Mathf.Clamp(percentageX, 0, 1),
            X_Axis,
            Mathf.Clamp(percentageY, 0, 1),
            Y_Axis,
            Mathf.Clamp(percentageZ, 0, 1),
            Z_Axis);
    }


}
