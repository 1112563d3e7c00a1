/*
 * Shows one tutorial page at a time with a matching row of dot indicators. Pages step forwards or
 * backwards with wrap-around, from buttons or, while the static AllowTabMovement is set, from any
 * Rewired player's tab buttons. Each page change reruns UpdatePanels, which activates only the
 * current page, colours its dot and starts its video when the page has a VideoPlayer. _dots is
 * indexed by page index, so it needs at least as many entries as TutorialPanels.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Rewired;
using System.Collections.Generic;

public partial class TutorialSubPanel : MonoBehaviour
{
    [SerializeField]
    private Color _activeColor;
    [SerializeField]
    private Color _inactiveColor;
    [SerializeField] private GameObject[] TutorialPanels;
    [SerializeField] private Image[] _dots;
    private IList<Player> _players;

    /// <summary>
    /// Static, so it turns tab paging on or off for every TutorialSubPanel at once.
    /// </summary>
    public static bool AllowTabMovement;

    private int _currentPanel;

	void Start () {
        _players = ReInput.players.GetPlayers();
        UpdatePanels();
	}

    private void Update()
    {
        if (AllowTabMovement)
        {
            for (int i = 0; i < _players.Count; i++)
            {
                if (_players[i].GetButtonDown("UITabLeft"))
                {
                    PreviousPanel();
                }
                if (_players[i].GetButtonDown("UITabRight"))
                {
                    NextPanel();
                }
            }
        }

    }

    private void UpdatePanels()
    {
        
        for (int i = 0; i < TutorialPanels.Length; i++)
        {
            if (i == _currentPanel)
            {
                TutorialPanels[i].SetActive(true);
                if (TutorialPanels[i].GetComponent<VideoPlayer>() != null)
                {
                    StartCoroutine(playVideo());
                }
                _dots[i].color = _activeColor;
            }
            else
            {
                TutorialPanels[i].SetActive(false);
                _dots[i].color = _inactiveColor;
            }
        }
    }

    public void NextPanel()
    {
        // Wraps forward: with 4 pages, page 3 goes to page 0.
        _currentPanel = (_currentPanel + 1) % TutorialPanels.Length;
        UpdatePanels();
    }

    public void PreviousPanel()
    {
        _currentPanel--;
        // Wraps backward: page 0 goes to the last page.
        if (_currentPanel < 0)
        {
            _currentPanel = TutorialPanels.Length - 1;
        }
        UpdatePanels();
    }

    /// <summary>
    /// Reads _currentPanel before its first yield, which StartCoroutine runs at once, so it binds
    /// to the page just shown. Audio track 0 is disabled before Prepare. The image stays
    /// transparent while the clip prepares, then takes the player's texture and turns white as
    /// playback starts.
    /// </summary>
    private IEnumerator playVideo()
    {

        RawImage image = TutorialPanels[_currentPanel].GetComponentInChildren<RawImage>();
        VideoPlayer videoPlayer = TutorialPanels[_currentPanel].GetComponent<VideoPlayer>();
        videoPlayer.source = VideoSource.VideoClip;
        videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
        videoPlayer.EnableAudioTrack(0, false);

        videoPlayer.Prepare();

        image.color = new Color(0f, 0f, 0f, 0f);

        while (!videoPlayer.isPrepared)
        {
            yield return null;
        }

        image.color = new Color(0f, 0f, 0f, 0f);
        image.texture = videoPlayer.texture;
        image.color = Color.white;
        videoPlayer.Play();
    }
}
