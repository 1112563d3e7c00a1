/*
 * Remembers which UI Selectable was selected before the current one, so a button can hand focus
 * back to it. The fields are static, so every instance shares one history. Update keeps that
 * history current by recording the outgoing object whenever the EventSystem selection changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ReturnToActiveButton : MonoBehaviour
{
    static Selectable _previousSelectable;
    static GameObject _currentSelectable;
    // Use this for initialization
    void Start()
    {
        _currentSelectable = EventSystem.current.currentSelectedGameObject;
        _previousSelectable = _currentSelectable.GetComponent<Selectable>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_currentSelectable != EventSystem.current.currentSelectedGameObject)
        {
            if (_currentSelectable != null)
            {
                // When the selection has moved, the object that was current becomes the previous
                // one; a null current is skipped, so the last real selection is kept.
                _previousSelectable = _currentSelectable.GetComponent<Selectable>();
            }
        }

        if(EventSystem.current.currentSelectedGameObject != this)
        {
            _currentSelectable = EventSystem.current.currentSelectedGameObject;
        }


    }

    public void activatePreviousActive()
    {
        _previousSelectable.Select();
    }
}
