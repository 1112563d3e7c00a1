/*
 * Adjusts an account details panel for online or offline mode. It hides one chosen set of items,
 * gives focus to the OK button, sets the panel's bottom offset and hides the user-switch button.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;

public class PS4AccountDetailsPanel : MonoBehaviour
{
    public static PS4AccountDetailsPanel instance;

    public RectTransform accountRectTransform;

    public Transform[] onlineHidden;
    public Transform[] offlineHidden;
    public GameObject okBtn;
    public GameObject SwitchUserXboxButton;

    void Awake()
    {
        Destroy(this);
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    internal void setupView(bool isOnline)
    {
        if (isOnline)
        {
            // Online mode hides onlineHidden and offline mode hides offlineHidden; the other set
            // keeps whatever state it already has.
            hideItems(onlineHidden);
        }
        else
        {
            hideItems(offlineHidden);
        }

        // This gives controller and keyboard navigation a starting selection.
        EventSystem.current.SetSelectedGameObject(okBtn);

        // Only the y of offsetMin changes, to 125 online or 150 offline; x is kept as it was.
        accountRectTransform.offsetMin = new Vector2(accountRectTransform.offsetMin.x, isOnline ? 125 : 150);

        SwitchUserXboxButton.SetActive(false);
    }

    private void hideItems(Transform[] items)
    {
        foreach (Transform transform in items)
        {
            transform.gameObject.SetActive(false);
        }
    }

    public void SwitchUser()
    {}
}
