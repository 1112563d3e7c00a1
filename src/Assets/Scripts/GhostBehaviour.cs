/*
 * Replays a recorded lap as a ghost. Start loads the saved time points from a JSON string stored
 * inside the ghost data file. SetTimerFromPosition then starts playback from the recorded point
 * nearest the ghost's current position. Each Update advances a timer and interpolates the
 * transform between the two points around it, looping back to the start after the last point. In
 * split-screen games the playback speed is rescaled every frame, so the ghost halts when a player
 * is close in front of it and doubles when one is close behind. Nothing plays until
 * SetTimerFromPosition is called, because the timer stays negative.
 */
using System.Text;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GhostBehaviour : MonoBehaviour{

    private GhostTimePointList _savedGhostPoints;
    /// <summary>
    /// Index of the first point whose timestamp is not below _timer, so the ghost sits between this
    /// point and the one before it.
    /// </summary>
    private int _currentIndex;

    private bool _fileNotFOund;
    /// <summary>
    /// Negative means playback has not started; Update and SetTimerFromPosition both use this sign
    /// as the started flag.
    /// </summary>
    private float _timer = -1f;
    private int _playerID = -1;

    private float _minDistance = 20f;
    /// <summary>
    /// Scale on elapsed time, recalculated each frame by AvoidOverlap: 0 pauses the ghost and 2
    /// plays it at double speed.
    /// </summary>
    private float _timerMultiplier = 1f;

    private void Start () {
            _playerID = GetComponent <VehicleBehaviour>().GetPLayerID();
            string reversString = string.Empty;
            if (GameSetupScript.Instance.ReverseTrack) {
            reversString = "_Reverse_";
            }
            // Per-player file name, tried first; for example scene Track1, reversed, player 2
            // gives GhostData_Track1_Reverse__2.dat.
            string path = "GhostData_" + SceneManager.GetActiveScene().name + reversString + "_" + _playerID + ".dat";
            // Shared file name without the player suffix, used when no per-player file exists;
            // GhostTimeSaver writes a file with this name.
            string path2 = "GhostData_" + SceneManager.GetActiveScene().name + reversString + ".dat";
            string filePath = Path.Combine(Application.streamingAssetsPath, path);
            string filePath2 = Path.Combine(Application.streamingAssetsPath, path2);
        if (File.Exists(filePath)) {
            filePath2 = filePath;
        }
        else if (!File.Exists(filePath2)){
            _fileNotFOund = true;
            return;
        }
            FileStream file = File.Open(filePath2, FileMode.Open);
            string loadedData = ReadGhostData(file);
            _savedGhostPoints = JsonUtility.FromJson<GhostTimePointList>(loadedData);
            file.Close();
            _timer = -1;
	}

    // Reads the single string record of the ghost data file without running a general deserializer.
    private static string ReadGhostData(Stream stream) {
        BinaryReader reader = new BinaryReader(stream, Encoding.UTF8);
        // Skips the 17 header bytes written by WriteGhostData: one byte plus four Int32 values.
        reader.ReadBytes(17); // header record
        // The marker byte must match the one WriteGhostData writes before the string; otherwise
        // this throws, and Start does not catch the exception.
        if (reader.ReadByte() != 6) {
            throw new InvalidDataException("Unexpected ghost data format");
        }
        reader.ReadInt32(); // object id
        // Reads the length-prefixed UTF-8 string that BinaryWriter wrote; the trailing end byte is
        // left unread.
        return reader.ReadString();
    }

	private void Update(){
            if (_fileNotFOund) {
                return;
            }
            if (_timer >= 0) { 
                AvoidOverlap();
                // Advances playback time; a multiplier of 0 leaves the timer unchanged for this
                // frame.
                _timer += Time.deltaTime * _timerMultiplier;
                // Moves past every point already reached, so one long frame can skip several
                // points; this needs TimePoints to hold at least one entry.
                while (_timer > _savedGhostPoints.TimePoints[_currentIndex].TimeStamp) {
                    _currentIndex++;

                    // Running past the last point restarts the loop at time 0 with the first
                    // point.
                    if (_currentIndex >= _savedGhostPoints.TimePoints.Count) {
                        _currentIndex = 0;
                        _timer = 0;
                        break;
                    }
                }
                // At index 0 there is no earlier point to interpolate from, so the ghost snaps to
                // the first recorded pose.
                if (_currentIndex == 0) {
                    transform.position = _savedGhostPoints.TimePoints[0].Position;
                    transform.rotation = _savedGhostPoints.TimePoints[0].Rotation;
                    return;
                }
                if (_currentIndex >= _savedGhostPoints.TimePoints.Count) {
                    _currentIndex--;
                    transform.position = _savedGhostPoints.TimePoints[_savedGhostPoints.TimePoints.Count - 1].Position;
                    transform.rotation = _savedGhostPoints.TimePoints[_savedGhostPoints.TimePoints.Count - 1].Rotation;
                    return;
                }

                // Fraction of the way from the previous point to the current one; for example,
                // timestamps 1.0 and 1.1 with _timer at 1.05 give 0.5, the midpoint.
                float timeFactor = (_timer - _savedGhostPoints.TimePoints[_currentIndex - 1].TimeStamp) / (_savedGhostPoints.TimePoints[_currentIndex].TimeStamp - _savedGhostPoints.TimePoints[_currentIndex - 1].TimeStamp);
                transform.position = Vector3.Lerp(_savedGhostPoints.TimePoints[_currentIndex - 1].Position, _savedGhostPoints.TimePoints[_currentIndex].Position, timeFactor);
                transform.rotation = Quaternion.Lerp(_savedGhostPoints.TimePoints[_currentIndex - 1].Rotation, _savedGhostPoints.TimePoints[_currentIndex].Rotation, timeFactor);
            }
    }

    /// <summary>
    /// Starts playback once, from where the ghost stands now. The nearest point is found by squared
    /// distance, which ranks points the same as true distance without square roots. That point's
    /// pose is overwritten with the current transform so playback begins without a jump, and _timer
    /// takes its timestamp so Update continues from there.
    /// </summary>
    public void SetTimerFromPosition() {
        if(_fileNotFOund) {
            Debug.LogError("[GhostBehaviour|SetTimerFromPosition]FinishDataFile Not FOund");
            return;
        }
        if (_timer >= 0) {
            return;
        }
        Vector3 currentPosition = transform.position;
        float  closestMag = -1f;
        int closestIndex = -1;
        for (int i = 0; i < _savedGhostPoints.TimePoints.Count; i++) {
            float distanceSqrd = (currentPosition - _savedGhostPoints.TimePoints[i].Position).sqrMagnitude;
            // -1 marks that no point has been checked yet, since squared distances are never
            // negative.
            if ((closestMag == -1) || (closestMag > distanceSqrd)) {
                closestMag = distanceSqrd;
                closestIndex = i;
            }
        }
        _timer = _savedGhostPoints.TimePoints[closestIndex].TimeStamp;
        _savedGhostPoints.TimePoints[closestIndex].Position = currentPosition;
        _savedGhostPoints.TimePoints[closestIndex].Rotation = this.transform.rotation;
    }

    private void AvoidOverlap() {
        // Reset each frame, so the multiplier only reflects players who are near the ghost now.
        _timerMultiplier = 1f;
        if (GameManager.Instance.CurrentGameType == GameManager.GameType.SplitScreenMultiplayer) {
            for (int i = 0; i < GameManager.Instance.GetNrofControlledPlayers(); i++) {
                // The ghost's own ship is skipped by matching the loop index against _playerID.
                if (i != _playerID) {
                    Vector3 palyerDistance = ObjectManager.Instance.AllPlayerShips[i].GetComponent<Transform>().position - transform.position;
                    float mag = palyerDistance.magnitude;
                    // Only players within _minDistance (20 units) affect speed; when several
                    // qualify, the last one checked decides.
                    if (mag < _minDistance) {
                        float dotProduct = Vector3.Dot(palyerDistance, transform.forward);
                        // A non-negative dot product means the player is in front of the ghost, so
                        // the ghost waits; when the player is behind, the ghost speeds up to pull
                        // away.
                        if (dotProduct >= 0) {
                            _timerMultiplier = 0.0f;
                        }
                        else {
                            _timerMultiplier = 2f;
                        }
                    }
                }
            }
        }
    }

}
