/*
 * Applies the game's graphics toggles to the post-processing profile of the camera it sits on. It
 * works on a per-object copy of the profile so the shared asset stays unchanged. OnEnable makes
 * the copy and sets antialiasing, ambient occlusion, chromatic aberration, bloom and motion blur
 * from GameSetupScript's Disable flags. Later changes arrive through the OnSettingsChange event
 * subscribed in Awake. An object named "CameraUI" keeps motion blur off.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.PostProcessing;

[RequireComponent(typeof(PostProcessingBehaviour))]
public class ApplyPostProcessingOptions : MonoBehaviour
{
    private PostProcessingProfile _profile;
    private PostProcessingBehaviour _behaviour;

    private void Awake()
	{
		GameSetupScript.Instance.OnSettingsChange += OnsettingsChanged;
	}

    private void OnEnable()
    {

		_behaviour = GetComponent<PostProcessingBehaviour>();

		if (_behaviour.profile == null)
		{
			// Without a profile there is nothing to copy, so the component switches itself off and
			// never touches _profile.
			enabled = false;
			return;
		}

		// Override asset to avoid changing it permanently
		_profile = Instantiate(_behaviour.profile);
		_behaviour.profile = _profile;

		_profile.antialiasing.enabled = !GameSetupScript.Instance.DisableAntiAlliasing;
		_profile.ambientOcclusion.enabled = !GameSetupScript.Instance.DisableAmbient;
        _profile.chromaticAberration.enabled = !GameSetupScript.Instance.DisableChroma;
        _profile.bloom.enabled = !GameSetupScript.Instance.DisableBloom;
        
		if (gameObject.name.Equals("CameraUI"))
        {
			_profile.motionBlur.enabled = false;
		}
		else
        {
            _profile.motionBlur.enabled = !GameSetupScript.Instance.DisableMotionBlur;
        }
    }

    /// <summary>
    /// Every argument is a "disable" flag, so each is negated. Events that arrive before OnEnable
    /// has made the copy are ignored.
    /// </summary>
    private void OnsettingsChanged(bool antiAlliasing, bool motionBlur, bool bloom, bool ambient, bool chroma)
	{
		if (_profile == null)
			return;
		_profile.antialiasing.enabled = !antiAlliasing;
		_profile.ambientOcclusion.enabled = !ambient;
		_profile.chromaticAberration.enabled = !chroma;
		_profile.bloom.enabled = !bloom;
		if (gameObject.name.Equals("CameraUI"))
        {
			_profile.motionBlur.enabled = false;
		}
        else
		{
			_profile.motionBlur.enabled = !motionBlur;
		}
	}

	private void OnDestroy()
	{
		// Unsubscribing keeps the settings event from calling into a destroyed object.
		GameSetupScript.Instance.OnSettingsChange -= OnsettingsChanged;
	}
}
