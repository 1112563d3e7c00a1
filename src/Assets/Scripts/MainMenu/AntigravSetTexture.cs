/*
 * Serializable texture set: base color, RMA, normal and edge glow maps, identified by number and
 * name.
 */
using UnityEngine;

[System.Serializable]
public class AntigravSetTexture
{
    public int TextureNr;
    public string TextureName;

    public Texture BaseColorTexture;
    public Texture RmaTexture;
    public Texture NormalTexture;
    public Texture EdgeGlowTexture;
    public float EdgeGlowValue;

}
