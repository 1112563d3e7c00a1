/*
 * Holds a depth of field model, profile and settings, plus focus distance, focus length and
 * aperture values. Start and Update do nothing, in edit mode and in play.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using UnityEngine.PostProcessing;

[ExecuteInEditMode]
public class SetPostProcessingValues : MonoBehaviour
{
    DepthOfFieldModel _depthOfFieldModel;
    PostProcessingProfile _profile;
    DepthOfFieldModel.Settings _settings;

    [SerializeField]
    float _focusDistance = 10f;
    [SerializeField]
    float _focusLength = 5.6f;
    [SerializeField]
    float _apperture = 50f;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
	
	}
}
