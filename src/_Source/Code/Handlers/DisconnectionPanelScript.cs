/*
 * A disconnection notice that takes menu focus on Start. On close it hands focus back to the
 * campaign info's first button if that panel is visible, and otherwise to the quick-race button,
 * before hiding itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisconnectionPanelScript : MonoBehaviour
{
    [SerializeField]
    private Button _quickraceButton = null;

    [SerializeField]
    private GameObject _campaignInfo = null;

    void Start()
    {
        gameObject.GetComponentInChildren<Button>().Select();
    }

    public void OnCloseButtonClick()
    {
        if (_campaignInfo.activeSelf)
        {
            _campaignInfo.GetComponentInChildren<Button>().Select();
        }
        else
        {
            _quickraceButton.Select();
        }

        gameObject.SetActive(false);
    }
}
