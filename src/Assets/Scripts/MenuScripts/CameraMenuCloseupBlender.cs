/*
 * Switches a menu into a timeline-driven close-up. Player 0's Drift button or the C key hides the
 * canvas, enables the child camera and restarts the timeline from its beginning; X restores the
 * canvas and stops the timeline.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Playables;

public class CameraMenuCloseupBlender : MonoBehaviour{

    public Canvas _canvasToDisable;

    private PlayableDirector _timelineDirector;

    private Camera _cameraBrain;

    private void Start () {
			_timelineDirector = GetComponentInChildren<PlayableDirector>();
			_cameraBrain = GetComponentInChildren<Camera>();
			_cameraBrain.enabled = false;
	}

    private void Update () {
        if (ReInput.players.GetPlayer(0).GetButtonDown("Drift") || Input.GetKeyDown(KeyCode.C)) {
            _canvasToDisable.enabled = false;
            _cameraBrain.enabled = true;
            // Stopping before playing restarts the timeline even when it is already running.
            _timelineDirector.Stop();
            _timelineDirector.Play();
        }

        if (Input.GetKeyDown(KeyCode.X)) {
            _cameraBrain.enabled = false;
            _canvasToDisable.enabled = true;
            _timelineDirector.Stop();
        }
    }
}
