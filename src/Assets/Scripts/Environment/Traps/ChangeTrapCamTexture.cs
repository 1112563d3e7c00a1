/*
 * Swaps the texture shown on a RawImage between a blank image and trap feeds, and makes the image
 * grow from zero size when a trap feed is shown. Each trap setter zeroes the tracked width and
 * height and turns growing on, and Update then enlarges the RectTransform each frame until it
 * reaches the serialized maximums. SetBlankTexture stops the growth but leaves the last size in
 * place. Start must run before any setter, because the setters write to the cached RawImage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeTrapCamTexture : MonoBehaviour
{
    [SerializeField]
    private RenderTexture _blankTexture;

    [SerializeField]
    private RenderTexture _turretTrapTexture;

    [SerializeField]
    private List<RenderTexture> _cubstackTextures = new List<RenderTexture>();

    [SerializeField]
    private List<RenderTexture> _collapseTextures = new List<RenderTexture>();

    [SerializeField]
    private float _maxRectWidth;
    [SerializeField]
    private float _maxRectHeight;
    [SerializeField]
    private float _rectGrowSpeed;
    private RectTransform _rt;
    bool _growTransform;
    float _currentRectWidth;
    float _currentRectHeight;
    RawImage _rawImage;
    // Start is called before the first frame update
    void Start()
    {
        _rt = GetComponent<RectTransform>();
        _rawImage = GetComponent<RawImage>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_growTransform)
        {
            // Width and height grow at the same rate but clamp separately: with a maximum of
            // 300x200 and a speed of 100 per second, the height stops after 2 seconds while the
            // width keeps growing until 3 seconds.
            _currentRectWidth += _rectGrowSpeed * Time.deltaTime;
            if (_currentRectWidth > _maxRectWidth)
            {
                _currentRectWidth = _maxRectWidth;
            }

            _currentRectHeight += _rectGrowSpeed * Time.deltaTime;
            if (_currentRectHeight > _maxRectHeight)
            {
                _currentRectHeight = _maxRectHeight;
            }

            _rt.sizeDelta = new Vector2(_currentRectWidth,_currentRectHeight);
        }
    }

    public void SetBlankTexture()
    {
        _growTransform = false;
        _rawImage.texture = _blankTexture;
    }

    public void SetTurretTrapTexture()
    {
        _currentRectWidth = 0;
        _currentRectHeight = 0;
        _growTransform = true;
        _rawImage.texture = _turretTrapTexture;
    }

    public void SetCubeStackTexture(int number)
    {
        _currentRectWidth = 0;
        _currentRectHeight = 0;
        _growTransform = true;
        // The index must fall inside the list filled in the inspector, or the list indexer throws.
        _rawImage.texture = _cubstackTextures[number];
    }

    public void SetCollapseTexture(int number)
    {
        _currentRectWidth = 0;
        _currentRectHeight = 0;
        _growTransform = true;
        _rawImage.texture = _collapseTextures[number];
    }
}
