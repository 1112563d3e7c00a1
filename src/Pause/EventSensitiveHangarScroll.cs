/*
 * Keeps the selected hangar item in view by moving a vertical ScrollRect only when the item's top
 * or bottom leaves the visible band, adding a margin of 10% of its height. Mouse-wheel scrolling
 * is passed on to the ItemManager found on the serialized object through ScrollBarUnselect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EventSensitiveHangarScroll : MonoBehaviour, IUpdateSelectedHandler, IScrollHandler
{
	[SerializeField]
	private GameObject _itemManagerGameObject;
	
	private ScrollRect sr;
	private ItemManager _itemManager;
	private static float SCROLL_MARGIN = 0.1f;
 
	public void Awake()
	{
		sr = this.gameObject.GetComponent<ScrollRect>();
	}

	public void Start()
	{
		// OnScroll depends on this lookup; until Start has run, _itemManager is null.
		_itemManager = _itemManagerGameObject.GetComponent<ItemManager>();
	}

	public void OnScroll(PointerEventData eventData)
	{
		_itemManager.ScrollBarUnselect();
	}
      
	public void OnUpdateSelected(BaseEventData eventData)
	{
		if(eventData.selectedObject.name.Equals("Scrollbar Vertical"))
		{
			return;
		}
        
		float contentHeight = sr.content.rect.height;
		float viewportHeight = sr.viewport.rect.height;

		float objPosY = eventData.selectedObject.transform.GetComponent<RectTransform>().localPosition.y;
		float height = eventData.selectedObject.GetComponent<RectTransform>().rect.height;
		float objPosYPlusHeight = objPosY + (height / 2.0f);
		float objPosYMinusHeight = objPosY - (height / 2.0f);
		
		// Band bottom is (C-V)*n - C. For example, C=1000, V=400 and n=0 give bottom -1000 and top
		// -600.
		float scrolled_px_bottom = (contentHeight-viewportHeight) * sr.normalizedPosition.y  - contentHeight;
		float scrolledPos_bottom = scrolled_px_bottom + viewportHeight;

		float scrollValue;

		// Item top is above the band, so the band moves up until its top sits one margin above the
		// item's top.
		if(objPosYPlusHeight > scrolledPos_bottom){
			scrollValue = objPosYPlusHeight - viewportHeight + height * SCROLL_MARGIN;
		}
		else if(objPosYMinusHeight < scrolled_px_bottom){ 
			// Item bottom is below the band, so the band bottom moves to one margin below it.
			scrollValue = objPosYMinusHeight - height * SCROLL_MARGIN;
		}
		else{
			return;
		}

		// For example, scrollValue -700 with C=1000 and V=400 gives 300/600 = 0.5.
		float normalizedPos = (scrollValue + contentHeight) / (contentHeight-viewportHeight);
		sr.normalizedPosition = new Vector2(0, Mathf.Clamp01(normalizedPos));
	}
}
