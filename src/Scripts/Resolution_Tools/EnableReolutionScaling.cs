/*
 * Sizes the render texture shown by this object's RawImage to the configured resolution, 1280 by
 * 720 by default. It then leaves the object active only when ReduceResolution is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.CompilerServices;
using Barebones.MasterServer;

public class EnableReolutionScaling : MonoBehaviour
{
    private RenderTexture _mainTextureTorRender;
    [SerializeField]
    private bool ReduceResolution;

    [SerializeField]
    private int _ResolutionX = 1280;

    [SerializeField]
    private int _ResolutionY = 720;

    // Use this for initialization
    void Start()
    {

        

        // Needs a RawImage whose texture is a RenderTexture, since the cast yields null for any
        // other texture.
        _mainTextureTorRender = GetComponent<UnityEngine.UI.RawImage>().texture as RenderTexture;

        _mainTextureTorRender.width = _ResolutionX;
        _mainTextureTorRender.height = _ResolutionY;

        if (ReduceResolution == true)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
