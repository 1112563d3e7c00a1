/*
 * Shows a tooltip panel after the pointer has rested on this element for _waitToDisplayTime
 * seconds, and hides it _waitToRemoveTime seconds after the pointer leaves. The hover timer, the
 * instance waiting to hide and its exit timer are static and shared by every ShowToolTip. Entering
 * any tooltip cancels a pending hide, and every Start resets the shared timers.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ShowToolTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private GameObject _toolTipPanel;

    [SerializeField]
    private TMP_Text _toolTipTextObject;
    [SerializeField]
    private string _toolTipText;
    private Localize _localize;

    [SerializeField]
    private float _waitToDisplayTime = 2f;
    [SerializeField]
    private float _waitToRemoveTime = 2f;

    /// <summary>
    /// Reset only by Start and after a hide, not on enter. If the pointer moves to another tooltip
    /// before the hide, the count is already past the wait, so that tooltip shows on its next
    /// frame.
    /// </summary>
    private static float _timer;
    private bool _startDisplayTimer;
    [SerializeField]
    private float xOffset = 100f;
    [SerializeField]
    private float yOffset = -50f;
    private static ShowToolTip _exitingToolTip;

    private static float _exitTime;

    private PointerEventData _data;

    public void OnPointerEnter(PointerEventData eventData)
    {
        _data = eventData;
        _startDisplayTimer = true;
        _exitingToolTip = null;
        _exitTime = 0f;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _startDisplayTimer = false;
        _exitingToolTip = this;
        
    }

    void Start()
    {
        _timer = 0f;
        _exitTime = 0f;
        _localize = _toolTipTextObject.GetComponent<Localize>();
    }

    private void Update()
    {
        if(_startDisplayTimer)
        {
            _timer += Time.deltaTime;
            if (_timer > _waitToDisplayTime)
            {
                // Places the panel at the hovered object's position plus the offsets; with no
                // raycast hit the panel keeps its last position.
                if(_data.pointerCurrentRaycast.gameObject != null)
                {  
                    Vector2 pos = new Vector2(_data.pointerCurrentRaycast.gameObject.transform.position.x + xOffset,_data.pointerCurrentRaycast.gameObject.transform.position.y + yOffset);
                    _toolTipPanel.transform.position = pos;
                }
                _toolTipPanel.SetActive(true);
                _localize.SetTerm(_toolTipText);
                _startDisplayTimer = false;
            }
        }
        if(_exitingToolTip == this)
        {
            _exitTime += Time.deltaTime;
            if(_exitTime > _waitToRemoveTime)
            {
                _toolTipPanel.SetActive(false);
                _exitingToolTip = null;
                _exitTime = 0;
                _timer = 0;
            }
        }
    }
}
