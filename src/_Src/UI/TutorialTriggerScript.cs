/*
 * Shows a one-time tutorial panel when a collider enters this trigger. It pauses the game through
 * GameManager, activates the panel and the image chosen by _currentType, and records that it
 * fired. Update waits for either player's A button, then hides that image and the panel and
 * unpauses.
 */
using UnityEngine;

public class TutorialTriggerScript : MonoBehaviour
{
    [SerializeField] private TriggerType _currentType;

    [SerializeField] private GameObject _tutorialPanel;

    [SerializeField] private GameObject _controlImage;
    [SerializeField] private GameObject _boostImage;
    [SerializeField] private GameObject _pickUpImage;
    [SerializeField] private GameObject _trapImage;
    [SerializeField] private GameObject _splitImage;
    [SerializeField] private GameObject _endImage;
    [SerializeField] private GameObject _boostpadImage;
    [SerializeField] private GameObject _healthImage;

    /// <summary>
    /// Set on the first entry and never reset, so each instance shows its panel at most once.
    /// </summary>
    private bool _hasBeenTriggered = false;
    private string _cancelString = "Cancel";
    /// <summary>
    /// Each value selects one image field, and the switches in Update and OnTriggerEnter map them
    /// the same way.
    /// </summary>
    private enum TriggerType
    {
        CONTROLS,
        BOOSTS,
        PICKUPS,
        TRAPS,
        END,
        SPLIT,
        BOOSTPADS,
        HEALTH
    }
    private void Update()
    {
        // Checked every frame whether or not this trigger has fired, so any A press from either
        // player also sets GameIsPaused to false.
        if(Input.GetButtonDown("AButton_Player1") || Input.GetButtonDown("AButton_Player2"))
        {
            switch (_currentType)
            {
                case TriggerType.CONTROLS:
                _controlImage.SetActive(false);
                    break;
                case TriggerType.BOOSTS:
                _boostImage.SetActive(false);
                    break;
                case TriggerType.PICKUPS:
                _pickUpImage.SetActive(false);
                    break;
                case TriggerType.TRAPS:
                _trapImage.SetActive(false);
                    break;
                case TriggerType.END:
                _endImage.SetActive(false);
                    break;
                case TriggerType.BOOSTPADS:
                _boostpadImage.SetActive(false);
                    break;
                case TriggerType.SPLIT:
                _splitImage.SetActive(false);
                    break;
                case TriggerType.HEALTH:
                _healthImage.SetActive(false);
                    break;
            }
            _tutorialPanel.SetActive(false);
            GameManager.Instance.GameIsPaused = false;
        }

    }
    private void OnTriggerEnter(Collider other)
    {
        // Any collider counts, so the first object of any kind to enter opens the panel.
        if(_hasBeenTriggered == false)
        {
            // Pausing goes through GameManager's flag, not Time.timeScale, so only code that reads
            // GameIsPaused stops.
            GameManager.Instance.GameIsPaused = true;
            _tutorialPanel.SetActive(true);
            switch (_currentType)
            {
                case TriggerType.CONTROLS:
                    _controlImage.SetActive(true);
                    break;
                case TriggerType.BOOSTS:
                    _boostImage.SetActive(true);
                    break;
                case TriggerType.PICKUPS:
                    _pickUpImage.SetActive(true);
                    break;
                case TriggerType.TRAPS:
                    _trapImage.SetActive(true);
                    break;
                case TriggerType.END:
                    _endImage.SetActive(true);
                    break;
                case TriggerType.BOOSTPADS:
                     _boostpadImage.SetActive(true);
                     break;
                case TriggerType.SPLIT:
                    _splitImage.SetActive(true);
                    break;
                case TriggerType.HEALTH:
                    _healthImage.SetActive(true);
                    break;
            }
            _hasBeenTriggered = true;
        }
    }

}
