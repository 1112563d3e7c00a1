/*
 * Scrolls a vertical ScrollRect so that an item selected by keyboard or controller stays visible.
 * When the item's top or bottom leaves the visible band, the band shifts to contain the item with
 * a margin of 10% of its height. Selecting the object named "Scrollbar" is ignored. OnScroll is an
 * empty handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EventSensitiveScrollRect : MonoBehaviour, IScrollHandler, IUpdateSelectedHandler
{
    private ScrollRect sr;
    private static float SCROLL_MARGIN = 0.1f;
 
    public void Awake()
    {
        sr = this.gameObject.GetComponent<ScrollRect>();
    }
 
    // Required interface when using the OnScroll method.
    public void OnScroll(PointerEventData eventData)
    {
        // Do nothing.
    }
      
    public void OnUpdateSelected(BaseEventData eventData)
    {
        if(eventData.selectedObject.name.Equals("Scrollbar"))
        {
            return;
        }
        
        float contentHeight = sr.content.rect.height;
        float viewportHeight = sr.viewport.rect.height;

        // The position is read from transform.localPosition, and the height from the item's
        // RectTransform.
        float objPos = eventData.selectedObject.transform.localPosition.y;
        float objPosYPlus = eventData.selectedObject.GetComponent<RectTransform>().rect.height / 2 + objPos;
        float objPosYMinus = objPos - eventData.selectedObject.GetComponent<RectTransform>().rect.height / 2;
        
        // The visible band in content-local y runs from (C-V)*n - C up to that value plus V.
        float scrolled_px_bottom = (contentHeight-viewportHeight) * sr.normalizedPosition.y  - contentHeight;
        float scrolledPos_bottom = scrolled_px_bottom + viewportHeight;

        if(objPosYPlus > scrolledPos_bottom){
            // shiftValue is the band bottom that leaves the item's top one margin below the band
            // top. For example, C=1000, V=400, item top -250 and height 100 give -640, so
            // n=(−640+1000)/600=0.6.
            float shiftValue = objPosYPlus - (viewportHeight - eventData.selectedObject.GetComponent<RectTransform>().rect.height*SCROLL_MARGIN);   
            float newValue = (shiftValue + contentHeight) / (contentHeight-viewportHeight);
            sr.normalizedPosition = new Vector2(0, Mathf.Clamp01(newValue));
        }
        else if(objPosYMinus < scrolled_px_bottom){
            // The band bottom is set one margin below the item's bottom, then converted with the
            // same inverse formula.
            float shiftValue = objPosYMinus - (eventData.selectedObject.GetComponent<RectTransform>().rect.height*SCROLL_MARGIN);
            float newValue = (shiftValue + contentHeight) / (contentHeight-viewportHeight);
            sr.normalizedPosition = new Vector2(0, Mathf.Clamp01(newValue));
        }
    }
}
