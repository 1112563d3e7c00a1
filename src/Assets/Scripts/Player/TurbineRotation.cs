/*
 * Keeps a turbine pitched each physics step with a PID loop. It measures the angle between the
 * turbine's up axis and a tangent along the floor, blends that with the turbine's current local
 * pitch by the weight |Perc|, and applies the PID output as torque about the local x axis.
 */
using UnityEngine;

public partial class TurbineRotation : MonoBehaviour
{
    public Vector3 FloorNormal;
    public Vector3 PidTuning;
    // Decides the flip of the back turbines, +1 focre right. -1 force left
    [SerializeField]
    public float Perc;


    private Rigidbody _rigBod;
    // PID tuning with x, y and z part
    private PID _pid;
    [SerializeField]
    private float MaxTorque = 10f;

    public TurbineRotation()
    {
        PidTuning = new Vector3(0.8f, 0.0002f, 0.2f);
    }

    // Use this for initialization
    void Start()
    {
        _rigBod = GetComponent<Rigidbody>();
        // The PID is built from PidTuning once, so edits made after Start don't reach it.
        _pid = new PID(PidTuning.x, PidTuning.y, PidTuning.z, -1, 1);
    }

    private void FixedUpdate()
    {
        Transform tf = transform.parent;
        Vector3 tangent = Vector3.Cross(FloorNormal, -tf.right);
        float flipper = 1f;
        if (Perc < 0f)
        {
            tangent = -tangent;
            flipper = -1f;
        }

        float angle = Vector3.Angle(tangent, transform.up);
        if (Vector3.Dot(transform.up, FloorNormal) >= 0)
        {
            angle *= -1f * flipper;
        }

        float mainAngle = transform.localEulerAngles.x;
        if (mainAngle > 180f)
        {
            mainAngle -= 360f;
        }

        // Example: Perc 0.25, angle 40 and pitch -10 (350 wrapped) give 0.25*40 + 0.75*(-10) =
        // 2.5.
        float target = Mathf.Abs(Perc) * angle + (1f - Mathf.Abs(Perc)) * mainAngle;
        float torque = _pid.Seek(0, target);
        _rigBod.AddRelativeTorque(torque * MaxTorque, 0, 0, ForceMode.Acceleration);
    }

}
