/*
 * Keeps a UI image facing SourceCamera and grows it with distance so it stays readable far away,
 * and lifts its parent slightly as it grows. Three public setters change which sprite the image
 * shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class LookAtCameraBehaviourScript : MonoBehaviour
{

    private float _startYPos;
    private Image _image;
    [SerializeField] Sprite _cubeStackSprite;
    [SerializeField] Sprite _turret;
    [SerializeField] Sprite _collapsingtrap;

    //public
    public Camera SourceCamera;
    //private
    private Vector3 _startScale;
    void Start()
    {
        _startScale = this.transform.localScale;
        // Base height for the parent's lift, so this object must have a parent.
        _startYPos = transform.parent.localPosition.y;
        _image = transform.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (SourceCamera != null)
        {

            transform.rotation = SourceCamera.transform.rotation;

            // Example: 100 units away gives 4; 500 units away gives 20, which is clamped to 15.
            float multiplier = Vector3.Distance(transform.position, SourceCamera.transform.position) / 25.0f;
            if (multiplier < 0.0f)
            {
                multiplier = 1.0f;
            }
            else if (multiplier > 15)
            {
                multiplier = 15.0f;
            }
            // The lift is multiplier/25, so a multiplier of 4 raises the parent 0.16 above its
            // start height.
            transform.parent.localPosition = new Vector3(transform.parent.localPosition.x, _startYPos + multiplier / 25, transform.parent.localPosition.z);
            // Only _startScale.x is used, so the scale is uniform on all three axes.
            transform.localScale = new Vector3(_startScale.x * multiplier, _startScale.x * multiplier, _startScale.x * multiplier);
        }
    }
    public void SetCubeStackImage()
    {
        transform.GetComponent<Image>().sprite = _cubeStackSprite;
    }

    public void SetTurretImnage()
    {
        transform.GetComponent<Image>().sprite = _turret;
    }

    public void SetColapsingTrapImage()
    {
        transform.GetComponent<Image>().sprite = _collapsingtrap;
    }
}
