/*
 * Renders each camera frame through a material copy that belongs to this component, exposing
 * setters for two shader floats. Awake creates the copy so edits do not reach the shared material
 * asset. SetStrength clamps an absolute value to the min–max range, while the percentage setters
 * map a 0 to 1 input through Mathf.Lerp: with the defaults, 0.5 gives 0.6.
 */
using UnityEngine;

public class ScreenspaceEffect : MonoBehaviour
{
    [SerializeField]
    private Material ScreenEffect;

    [SerializeField]
    private Material ScreenEffectInst;

    [SerializeField]
    private float _minStrengthValue = 0.2f;
    [SerializeField]
    private float _maxStrengthValue = 1.0f;

    [SerializeField]
    private float _minDarknesshValue = 0.2f;
    [SerializeField]
    private float _maxDarknesshValue = 1.0f;

    private void Awake()
    {
        // Later SetFloat calls act on this instance only.
        ScreenEffectInst = Instantiate(ScreenEffect);
        ScreenEffectInst.mainTexture = ScreenEffectInst.mainTexture;
    }

    void OnRenderImage(RenderTexture sourceImage, RenderTexture destinationImage)
    {
        // Unity calls this after the camera renders; Blit draws the source through the material
        // into the destination.
        Graphics.Blit(sourceImage, destinationImage, ScreenEffectInst);
    }

    public void SetStrength(float strengthValue)
    {
        strengthValue = Mathf.Clamp(strengthValue, _minStrengthValue, _maxStrengthValue);

        ScreenEffectInst.SetFloat("_EffectStrength", strengthValue);
    }

    public void SetStrengthPercentage(float strengthPercentageValue)
    {
        float _strength = Mathf.Lerp(_minStrengthValue, _maxStrengthValue, strengthPercentageValue);

        ScreenEffectInst.SetFloat("_EffectStrength", _strength);
    }

    public void SetDarknessPercentage(float darknessPercentageValue)
    {
        float _darkness = Mathf.Lerp(_minDarknesshValue, _maxDarknesshValue, darknessPercentageValue);

        ScreenEffectInst.SetFloat("_DarknessMaskStrength", _darkness);
    }
}
