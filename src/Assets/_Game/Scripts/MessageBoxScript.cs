/*
 * A simple message box: callers fill the header and body texts, the OK button takes focus on
 * Awake, and clicking OK removes the box.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxScript : MonoBehaviour
{
    [SerializeField]
    [Header("TextFields")]
    private Text _headerText;

    [SerializeField]
    private Text _bodyText;

    [SerializeField]
    [Header("ButtonFields")]
    private Button _okButton;

    void Awake()
    {
        _okButton.Select();
    }

    public void OkButtonClick()
    {
        // Destroys the whole GameObject, not just this component, so the entire box disappears.
        Destroy(gameObject);
    }

    public void SetBodyText(string body)
    {
        _bodyText.text = body;
    }

    public void SetHeaderText(string header)
    {
        _headerText.text = header;
    }
}
