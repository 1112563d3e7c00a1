/*
 * Plays the intro camera timeline on this object's PlayableDirector, then hands the race over to
 * the player cameras and the countdown when it ends or is skipped. StartIntroSequence sets up the
 * race title and skip prompt, plays the director and stores its duration in timer. Update then
 * checks the playhead each frame until the end is near or _skipIntro is set. SkipSequence either
 * sets that flag directly or, online, sends a message; the flag is then set by a later call with
 * isSendFromServer true. The finishing branch resets timer to -1 so it runs once, then deactivates
 * this object.
 */
using UnityEngine;
using UnityEngine.Playables;

using System.Collections;
using System.Collections.Generic;
using Rewired;

/// <summary>
/// This script handles the 'intro camera track' and transitions to game start track
/// </summary>

public class IntroCinematics : MonoBehaviour
{
    /// <summary>
    /// Fetched in Start and fetched again in StartIntroSequence if still null, so
    /// StartIntroSequence also works when it runs before Start.
    /// </summary>
    PlayableDirector _director;
    bool _startCountdown;
    /// <summary>
    /// Update treats this flag like reaching the end of the timeline. SkipSequence sets it only
    /// offline, or when the skip came from the server.
    /// </summary>
    bool _skipIntro;
    
    
    [SerializeField]
    IntroSwoopingSetup _introSwoopingSetup;

    /// <summary>
    /// Holds the timeline length in seconds while the intro runs. Any value of 0 or below leaves
    /// Update's end-of-intro branch off; it is reset to -1 once the finishing steps have run.
    /// </summary>
    double timer = -1f;

    private IList<Player> _players;
    private MenuBehaviour _menuBehaviour;

    // Use this for initialization
    void Start()
    {
        _director = GetComponent<PlayableDirector>();
        if (_director == null)
        {
            Debug.LogError("[IntroCinematics] PlayableDirector not found");
        }
        // Deactivating the object does not stop the rest of Start, so everything below still runs.
        if (GameManager.Instance.DisableStartSequence)
        {//mainly for debug
            gameObject.SetActive(false);
        }
        _players = ReInput.players.Players;

        // Asks ObjectManager to set its intro camera only when its IntroCinematic reference is
        // still null.
        if(ObjectManager.Instance.IntroCinematic==null)
        {
            ObjectManager.Instance.SetIntroCamera();
        }

        // The menu canvas is found by object name; its MenuBehaviour supplies the race info,
        // title, mode and skip prompt objects used throughout this class.
        GameObject MenuCanvasRef = GameObject.Find("FullScreenCanvas");
        if (MenuCanvasRef != null)
        {
            _menuBehaviour = MenuCanvasRef.GetComponent<MenuBehaviour>();
        }

        if(GameSetupScript.Instance.GetGameMode() == GameManager.GameMode.NotSelected)
        {
            _menuBehaviour.RaceInfo.SetActive(false);
        }

        if (GameSetupScript.Instance.OnlineMode)
        {
            _menuBehaviour.PressToPass.gameObject.SetActive(false);
        }

        // Refreshes the skip prompt text whenever the input device changes. OnDestroy unsubscribes
        // so the static event keeps no reference to this component.
        GameInputManager.InputChanged += OnInputChanged;
    }

    void Update()
    {
        if (timer > 0)
        {
            // Ends the intro when the playhead is within 0.10 s of the stored duration, when
            // director time is 0, or when a skip was flagged. Example: a 12.0 s timeline ends once
            // time reaches 11.9.
            if (((_director.time >= timer - 0.10f) || _director.time == 0 || _skipIntro))
            {
                timer = -1;
                

                if(GameSetupScript.Instance.GetGameMode()==GameManager.GameMode.Tournament)
                {
                    _menuBehaviour.RaceInfo.SetActive(false);
                }

                //trigger Main Menu GUI Animation
                _menuBehaviour.PressToPass.gameObject.SetActive(false);

                //start countdown
                GameManager.Instance.StartCountDown(false);
                // Hands the view back to each player's follow camera, skipping empty slots in the
                // array.
                GameObject[] cameras=ObjectManager.Instance.AllPlayerCameras;
                Debug.Log("[IntroCinematics] loop cameras");
                for(int i=0; i < cameras.Length; i++)
                {
                    if(cameras[i]!=null)
                        cameras[i].GetComponent<CameraFollow>().EnableCamera();
                }
                // Turns on the headlight of every ship that exists.
                GameObject[] ships= ObjectManager.Instance.AllPlayerShips;
                for (int i = 0; i < ships.Length; i++)
                {
                    if (ships[i] != null)
                        ships[i].GetComponent<VehicleVisuals>().GetHeadLight().gameObject.SetActive(true);
                }
                Debug.Log("[IntroCinematics] Disable introcamera");
                // Deactivating stops Update. The move and the removal of the FMOD StudioListener
                // keep this intro camera from acting as an audio listener.
                gameObject.SetActive(false);
                gameObject.transform.position = new Vector3(10000, 1000, 1000);
                Destroy(gameObject.GetComponentInChildren<FMODUnity.StudioListener>());

            }
            else
            {
                // Online, the intro skips itself once the playhead passes half the duration, for
                // example 6 s into a 12 s timeline. This goes through SkipSequence, which online
                // sends the skip message rather than setting _skipIntro.
                if (GameSetupScript.Instance.OnlineMode && _director.time > timer/2)
                {
                    SkipSequence();
                    _menuBehaviour.PressToPass.gameObject.SetActive(false);
                }
                
            }
        }

        // Any player pressing SkipIntro, Use Power or Pause Game, or Escape on the keyboard,
        // requests a skip. Online, the skip waits until AreAllLevelsStarted returns true. This
        // loop runs even when no intro is playing.
        for (int i = 0; i < _players.Count; i++)
        {
            
            if (_players[i].GetButtonDown("SkipIntro") || _players[i].GetButtonDown("Use Power") || _players[i].GetButtonDown("Pause Game") || Input.GetKeyDown(KeyCode.Escape))
            {
                if (GameSetupScript.Instance.OnlineMode)
                {
                    if (GameSparksMessages.Instance.AreAllLevelsStarted())
                    {
                        SkipSequence();
                    }
                }
                else
                {
                    SkipSequence();
                }

            }
        }
    }

    private void OnInputChanged()
    {
        SetControllerImage();
    }

    /// <summary>
    /// Chooses the skip-prompt localization term from player 0's controller name. "-" or "Keyboard"
    /// gives the PC term, "Wireless Controller" gives the PS4 term, and any other name gives the
    /// Xbox One term.
    /// </summary>
    void SetControllerImage()
    {
        string controller = GameInputManager.GetController(0);

        if (controller.Equals("-") || controller.Equals("Keyboard"))
        {
            _menuBehaviour.PressToPass.SetTerm("Press PC button to skip");
        }
        else if (controller.Equals("Wireless Controller"))
        {
            _menuBehaviour.PressToPass.SetTerm("Press PS4 button to skip");
        }
        else
        {
            _menuBehaviour.PressToPass.SetTerm("Press XBOX ONE button to skip");
        }
    }

    private void OnDestroy()
    {
        GameInputManager.InputChanged -= OnInputChanged;
    }

    /// <summary>
    /// Only offline Tournament races show the title and race mode, both taken from the current
    /// campaign level. Every other case hides and clears them.
    /// </summary>
    public void StartIntroSequence()
    {

        if (!GameSetupScript.Instance.OnlineMode && GameSetupScript.Instance.GetGameMode() == GameManager.GameMode.Tournament)
        {
            _menuBehaviour.RaceTitle.enabled = true;
            _menuBehaviour.RaceMode.gameObject.SetActive(true);

            _menuBehaviour.RaceTitle.text = CampaignManager.Instance.GetCurrentLevel().LevelName;               
            _menuBehaviour.RaceMode.GetComponent<TMPro.TextMeshProUGUI>().enabled = true;
            _menuBehaviour.RaceMode.SetTerm(CampaignManager.Instance.GetCurrentLevel().RaceMode+ " mode");
        }
        else
        {
            _menuBehaviour.RaceMode.GetComponent<TMPro.TextMeshProUGUI>().enabled = false;
            _menuBehaviour.RaceTitle.text = string.Empty;
            _menuBehaviour.RaceTitle.enabled = false;
            _menuBehaviour.RaceMode.gameObject.SetActive(false);
        }

        SetControllerImage();

        if (_director == null)
        {
            _director = GetComponent<PlayableDirector>();
        }
        if (_director.state != PlayState.Playing)
            _director.Play();
        // Storing the duration as a positive value arms the end-of-intro check in Update.
        timer = _director.duration;

        if (!GameSetupScript.Instance.OnlineMode)
        {
            // Calls Dissolve on the first GetNrofPlayers entries of AllPlayerShips, offline only.
            for (int i = 0; i < GameManager.Instance.GetNrofPlayers(); i++)
            {
                ObjectManager.Instance.AllPlayerShips[i].GetComponent<VehicleVisuals>().Dissolve(true, .1f,0);
            }
        }


        if (GameSetupScript.Instance.OnlineMode)
        {
            _menuBehaviour.PressToPass.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Hides the race info (Tournament only) and the skip prompt. Online, a locally requested skip
    /// only sends the skip message. _skipIntro is set only offline or when isSendFromServer is
    /// true.
    /// </summary>
    public void SkipSequence(bool isSendFromServer=false)
    {

        if (GameSetupScript.Instance.GetGameMode() == GameManager.GameMode.Tournament)
        {
            _menuBehaviour.RaceInfo.SetActive(false);
        }

        _menuBehaviour.PressToPass.gameObject.SetActive(false);

        if (GameSetupScript.Instance.OnlineMode && !isSendFromServer)
        {
            GameSparksMessages.Instance.MssSendSkipAndStartCountDown();
        }
        else
        {
            _skipIntro = true;
        }

    }

    public IntroSwoopingSetup GetSwoopinIntro()
    {
        return _introSwoopingSetup;
    }

    /// <summary>
    /// Shows the skip prompt by default; pass false to hide it.
    /// </summary>
    public void EnablePressToSkip(bool enable=true)
    {
        _menuBehaviour.PressToPass.gameObject.SetActive(enable);
    }
}
