/*
 * Keeps the rotations of three transforms in step across the network once an online race has
 * started. Each fixed step, the local player's client sends the player, back-fan and engine
 * rotations to the server through a command. The server stores them in SyncVars, which UNet
 * replicates to clients. Every non-local copy then eases its own transforms toward those values
 * each frame.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayerRotationSync : NetworkBehaviour {

    [SerializeField] Transform _playerTransform;
    [SerializeField] Transform _backFansTransform;
    [SerializeField] Transform _engineTransform;


    [SyncVar]
    private Quaternion _syncPlayerRotation;
    [SyncVar]
    private Quaternion _syncBackFans;
    [SyncVar]
    private Quaternion _syncEngine;

    [SerializeField]
    private float lerpRate = 15;


    void Update()
    {
        if (PlayerMessageScript.StartOnlineRace == true)
        {
            LerpRotations();
        }
    }

    void FixedUpdate()
    {
        if (PlayerMessageScript.StartOnlineRace == true)
        {
            // Sending in FixedUpdate ties the command rate to the physics step, while Update
            // applies the received values at frame rate.
            TransmitRotations();
        }
    }

    void LerpRotations()
    {
        if (!isLocalPlayer)
        {

            // The lerp factor is deltaTime times lerpRate, so at 60 fps with the default 15 each
            // frame closes about a quarter of the remaining gap (0.0167 × 15 ≈ 0.25); a factor
            // above 1 is clamped and snaps straight to the target.
            _playerTransform.rotation = Quaternion.Lerp(_playerTransform.rotation, _syncPlayerRotation, Time.deltaTime * lerpRate);
            _backFansTransform.rotation = Quaternion.Lerp(_backFansTransform.rotation, _syncBackFans, Time.deltaTime * lerpRate);
            _engineTransform.rotation = Quaternion.Lerp(_engineTransform.rotation, _syncEngine, Time.deltaTime * lerpRate);
        }
    }

    [Command]
    void CmdProvideRotationsToServer(Quaternion playerRotation, Quaternion backFanrotation, Quaternion engineRotation)
    {
        // This runs on the server, and assigning these SyncVars is what pushes the values out to
        // clients.
        _syncPlayerRotation = playerRotation;
        _syncBackFans = backFanrotation;
        _syncEngine = engineRotation;
    }

    [ClientCallback]
    void TransmitRotations()
    {
        if (!NetworkClient.active) return;
        if (isLocalPlayer)
        {
            // Only the owning client sends, so remote copies never overwrite the server's values
            // with their own interpolated rotations.
            CmdProvideRotationsToServer(_playerTransform.rotation, _backFansTransform.rotation, _engineTransform.rotation);
        }
    }
}
