/*
 * Each frame writes "NOW PLAYING:" and, on the next line, the current song name from AudioManager
 * into the assigned text.
 */
using UnityEngine;

public class AdvertisementSongs : MonoBehaviour
{
    #region Private Methods

    private void Start()
    {
    }

    private void Update()
    {
        Text.text = "NOW PLAYING: " + "\n" + AudioManager.Instance.GetSongName();
    }

    #endregion Private Methods

    #region Private Fields

    [SerializeField]
    private UnityEngine.UI.Text Text;

    #endregion Private Fields
}
