/*
 * Keeps menu music volume matched to the saved MusicSetting, reading it at Start and every frame
 * so changes apply at once; without a saved value, volume stays 1.
 */
using UnityEngine;

public class MainMenuAudio : MonoBehaviour {

    [SerializeField] GameObject audio;
    AudioSource _audioSource;
    float _musicVol = 1f;

    void Start () {

        if (PlayerPrefs.HasKey("MusicSetting"))
        {
            _musicVol = PlayerPrefs.GetFloat("MusicSetting");
        }
        _audioSource = audio.GetComponent<AudioSource>();
        _audioSource.volume = _musicVol;

	}
	
	
	void Update () {

        if (PlayerPrefs.HasKey("MusicSetting"))
        {
            _musicVol = PlayerPrefs.GetFloat("MusicSetting");
        }
        _audioSource.volume = _musicVol;
    }
}
