using UnityEngine;

[System.Serializable]
public class AntigravGlowEdgeItem : AntigravItem
{
    public Color EdgeGlowColor;
    public float EdgeGlowPulseSpeed;				// Speed that the hazard is glowing for (Hazard color/edge glow items only)
	public float EdgeGlowMultiplier;
	public float EdgeGlowContrast;

    /// <summary>
    /// Marks the item as Edge type. The glow values are not range-limited.
    /// </summary>
    public AntigravGlowEdgeItem()
    {
        Type = AntigravItemType.Edge;
    }
}
