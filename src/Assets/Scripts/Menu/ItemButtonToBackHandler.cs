/*
 * Wires gamepad or keyboard navigation between an item button and the customization screen's back
 * and preview controls. Start finds three scene objects by exact name, once, and caches their
 * Button, Selectable and hangar-scroll components. Whenever this object's selection updates, a
 * selected button that navigates down to the back button becomes the up-target of both the back
 * button and the preview. The event then always goes on to the hangar scroll. If any of the three
 * lookups failed, the handler does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemButtonToBackHandler : MonoBehaviour, IUpdateSelectedHandler {
    private GameObject _customBackObj;
    private GameObject _customPrevObj;
    private GameObject _customContentPanelObj;
    private Button _backButton;
    
    private Selectable _previewSelectable;
    private EventSensitiveHangarScroll _hangerScroll;


    void Start() {
        // The names must match the scene objects character for character. Objects created after
        // Start are never found.
        _customBackObj = GameObject.Find("CostomizationBackButton");
        if (_customBackObj != null) {
            _backButton = _customBackObj.GetComponent<Button>();
        }

        _customPrevObj = GameObject.Find("CostomizationPreviewButton");
        if (_customPrevObj != null) {
            _previewSelectable = _customPrevObj.GetComponent<Selectable>();
        }

        _customContentPanelObj = GameObject.Find("CustomizationContentPanel");
        if(_customContentPanelObj != null) {
            _hangerScroll = _customContentPanelObj.GetComponent<EventSensitiveHangarScroll>();
        }
    }
    public void OnUpdateSelected(BaseEventData eventData) {
        if(_backButton == null || _previewSelectable == null || _hangerScroll == null) { return; }

        GameObject go = eventData.selectedObject;
        Button selectedButton = go.GetComponent<Button>();

        // This compares object references, so it is true only when the down-target is that exact
        // back button.
        if (selectedButton.navigation.selectOnDown == _backButton) {
            // Navigation is a struct, so it has to be copied, changed and assigned back. Changing
            // the property in place would not reach the button.
            Navigation nav = _backButton.navigation;
            nav.selectOnUp = selectedButton;
            _backButton.navigation = nav;

            Navigation prevNav = _previewSelectable.navigation;//preview
            prevNav.selectOnUp = selectedButton;
            _previewSelectable.navigation = prevNav;
        }

        // This is forwarded whether or not navigation was rewired, so the scroll sees every
        // selection update.
        _hangerScroll.OnUpdateSelected(eventData);
    }
}
