/*
 * Hides or shows the time, lap and timeline HUD groups once on Awake, according to the setup's
 * DisableRaceHUD flag.
 */
using UnityEngine;

public class DisableRaceUI : MonoBehaviour
{
    [SerializeField] private CanvasGroup _time;
    [SerializeField] private CanvasGroup _laps;
    [SerializeField] private CanvasGroup _timeLine;

    void Awake()
    {
        if(GameSetupScript.Instance.DisableRaceHUD == true)
        {
            // Alpha 0 with interactable off hides a group while its objects stay active, so their
            // components keep running.
            _time.interactable = false;
            _time.alpha = 0;

            _laps.interactable = false;
            _laps.alpha = 0;

            _timeLine.interactable = false;
            _timeLine.alpha = 0;
        }
        else
        {
            _time.interactable = true;
            _time.alpha = 1;

            _laps.interactable = true;
            _laps.alpha = 1;

            _timeLine.interactable = true;
            _timeLine.alpha = 1;
        }

    }
}
