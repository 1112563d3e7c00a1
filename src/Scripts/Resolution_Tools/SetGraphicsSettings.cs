/*
 * Applies saved display and graphics choices from PlayerPrefs when the object wakes. Full screen
 * is switched on when saved as 1 or when nothing is saved. Unless UseQualityLevel is saved as 1,
 * each stored QualitySettings value is then applied in turn.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.CompilerServices;
using Barebones.MasterServer;

public class SetGraphicsSettings : MonoBehaviour
{
    private bool _useQualityLevel;


    void Awake()
    {

        // A saved 0 leaves the current mode as it is rather than leaving full screen; with no key,
        // 1 is stored and full screen is set.
        if (PlayerPrefs.HasKey("FullScreen"))
        {
            if (PlayerPrefs.GetInt("FullScreen") == 1 && !Screen.fullScreen)
            {
                Screen.fullScreen = true;
            }
        }
        else
        {
            PlayerPrefs.SetInt("FullScreen", 1);
            Screen.fullScreen = true;
        }

        // With no saved key the flag stays false, so the custom settings path is taken.
        if (PlayerPrefs.HasKey("UseQualityLevel"))
        {
            _useQualityLevel = PlayerPrefs.GetInt("UseQualityLevel") == 1 ? true : false;
        }

        if (!_useQualityLevel)
        {
            Debug.Log("Loading custom graphics settings");
            // TextureQuality acts as the marker that custom settings exist; without it, none of
            // the other keys are read.
            if (!PlayerPrefs.HasKey("TextureQuality"))
            {
                Debug.LogError("No custom settings in PlayerPrefs!");
                return;
            }

            if (PlayerPrefs.HasKey("TextureQuality"))
            {
                QualitySettings.masterTextureLimit = PlayerPrefs.GetInt("TextureQuality");
            }

            if (PlayerPrefs.HasKey("AnisotropicFiltering"))
            {
                // Enum settings are stored as their integer values and cast back here.
                QualitySettings.anisotropicFiltering = (AnisotropicFiltering)PlayerPrefs.GetInt("AnisotropicFiltering");
            }

            if (PlayerPrefs.HasKey("SoftParticles"))
            {
                QualitySettings.softParticles = ConvertIntToBool(PlayerPrefs.GetInt("SoftParticles"));
            }

            if (PlayerPrefs.HasKey("ShadowQuality"))
            {
                QualitySettings.shadows = (ShadowQuality)PlayerPrefs.GetInt("ShadowQuality");
            }

            if (PlayerPrefs.HasKey("Shadowresolution"))
            {
                QualitySettings.shadowResolution = (ShadowResolution)PlayerPrefs.GetInt("Shadowresolution");
            }

            if (PlayerPrefs.HasKey("ShadowDistance"))
            {
                // The distance is stored as a whole number and converted to float.
                QualitySettings.shadowDistance = (float)PlayerPrefs.GetInt("ShadowDistance");
            }

            if (PlayerPrefs.HasKey("ShadowCascades"))
            {
                QualitySettings.shadowCascades = PlayerPrefs.GetInt("ShadowCascades");
            }

            if (PlayerPrefs.HasKey("VSync"))
            {
                QualitySettings.vSyncCount = PlayerPrefs.GetInt("VSync");
            }
        }
        else
        {
            Debug.Log("Using graphics settings based on QulitySettings");
        }

    }

    /// <summary>
    /// Only 1 maps to true; 0, 2 or any other value gives false.
    /// </summary>
    private bool ConvertIntToBool(int value)
    {
        if (value == 1)
            return true;

        return false;
    }

}
