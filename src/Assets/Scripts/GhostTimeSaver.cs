/*
 * Records the ship's pose every 0.1 seconds once the race starts. Each time player 0's lap count
 * passes the laps already saved, it closes the recording with a copy of its first pose and writes
 * it as JSON into a ghost data file named after the scene. The list is cleared and the timer reset
 * after each write, so the file holds a single lap with timestamps counted from zero. Recording
 * stops after the write that happens at game over.
 */
using System.Text;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class GhostTimeSaver : MonoBehaviour{
    [SerializeField]
    private bool _isKeepingTime = false;

    private GhostTimePointList _timePointListClass;

    private float _timer = 0f;
    private float _timeStep = 0.1f;
    private float TimeStepCounter;

    private bool _HasWritenAway = false;

    private int NrofLaps;

    private void Start () {
            _timePointListClass = new GhostTimePointList();
            _timePointListClass.TimePoints = new List<GhostTimePoint>();
    }

    private void Update () {
        if (_isKeepingTime) {
            // Once _timer is positive, recording continues whatever GameIsStarted says.
            if (_timer > 0f || GameManager.Instance.GameIsStarted) {
                _timer += Time.deltaTime;
                TimeStepCounter += Time.deltaTime;
                // Subtracting the step instead of zeroing keeps the remainder, so samples average
                // one per 0.1 s; for example, 0.016 s frames cross 0.1 after seven frames, with
                // 0.012 carried over.
                if (TimeStepCounter > _timeStep) {
                    TimeStepCounter -= _timeStep;
                    GhostTimePoint ghostTimePoint = new GhostTimePoint();
                    ghostTimePoint.Position = transform.position;
                    ghostTimePoint.Rotation = transform.rotation;
                    ghostTimePoint.TimeStamp = _timer;
                    _timePointListClass.TimePoints.Add(ghostTimePoint);
                }
            }
        }
        if (_isKeepingTime && ((GameManager.Instance.GameOver)||(ObjectManager.Instance.RaceTrackManager.GetLaps(0) > (NrofLaps)))) {
            // With no samples nothing is written and NrofLaps is not incremented, so the check
            // repeats on the next frame.
            if (!_HasWritenAway && _timePointListClass.TimePoints.Count > 0) {
                NrofLaps++;
                // The closing point repeats the first pose one step after the last sample, so
                // playback interpolates back to the start before looping.
                GhostTimePoint ghostTimePoint = new GhostTimePoint();
                ghostTimePoint.Position = _timePointListClass.TimePoints[0].Position;
                ghostTimePoint.Rotation = _timePointListClass.TimePoints[0].Rotation;
                ghostTimePoint.TimeStamp = _timePointListClass.TimePoints[_timePointListClass.TimePoints.Count - 1].TimeStamp + _timeStep;
                _timePointListClass.TimePoints.Add(ghostTimePoint);
                string reversString =  string.Empty;
                if (GameSetupScript.Instance.ReverseTrack) {
                    reversString = "_Reverse_";
                }
                string path = "GhostData_" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + reversString + ".dat";
                FileStream file = File.OpenWrite(Application.persistentDataPath + "/" + path);
                string data = JsonUtility.ToJson(_timePointListClass);
                WriteGhostData(file, data);
                file.Close();
                _timePointListClass.TimePoints.Clear();
                _timer = 0f;
                if (GameManager.Instance.GameOver) {
                    _isKeepingTime = false;
                    _HasWritenAway = true;
                }
            }
        }
    }

    // Writes the data as a single string record in the existing ghost data file layout.
    private static void WriteGhostData(Stream stream, string data) {
        // Layout: a byte, four Int32 values (the 17 bytes that ReadGhostData skips), a marker
        // byte, an Int32 object id, the length-prefixed UTF-8 string and a final end byte. Flush
        // pushes buffered bytes into the stream before the caller closes it.
        BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);
        writer.Write((byte)0);
        writer.Write(1);  // root id
        writer.Write(-1); // header id
        writer.Write(1);  // major version
        writer.Write(0);  // minor version
        writer.Write((byte)6);
        writer.Write(1);  // object id
        writer.Write(data);
        writer.Write((byte)11);
        writer.Flush();
    }
}
