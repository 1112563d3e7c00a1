/*
 * Plays UI button sounds through the shared AudioManager. Start hooks a click handler onto a
 * Button on the same object, and TaskOnHover is public so an EventTrigger entry can call it for
 * hover.
 */
using FMODUnity;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Runtime.CompilerServices;

[RequireComponent(typeof(EventTrigger))]
public class ButtonSounds : MonoBehaviour
{
    private Button myselfButton;

    private void Start()
    {

        myselfButton = GetComponent<Button>();
        // Without a Button no click handler is added, so the component only serves hover sounds.
        if (myselfButton != null)
        {
            myselfButton.onClick.AddListener(TaskOnClick);
        }
    }
    void TaskOnClick()
    {

        if(!myselfButton.IsInteractable())
        {
            
            AudioManager.Instance.PlayButtonClickDenied();
        }
            AudioManager.Instance.PlayButtonClicked();
    }
    void Destroy()
    {
        myselfButton.onClick.RemoveListener(TaskOnClick);
    }
    public void TaskOnHover()
    {
        AudioManager.Instance.PlayButtonHover();
    }
}
