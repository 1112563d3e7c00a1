/*
 * Runs a dedicated loading scene. The static Load* methods store the target scene name and switch
 * to the loading scene, and the new instance's Start then loads the target asynchronously.
 * LoadAsync shows progress and waits until loading reaches its threshold and the minimum time has
 * run out. For network loads it then reports readiness and waits for all peers or a timeout.
 * Activation is held back until the overlay has faded out, and the target name, flags and
 * operation are static so they survive the scene switch.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using TMPro;
using System;

public class LoadingScreenManager : MonoBehaviour
{

    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own GameObject in Awake.
    /// </summary>
    public static LoadingScreenManager Instance;

    #region Loading Visuals
    [Header("Loading Visuals")]
    public Transform InvitationPanel;
    [SerializeField] private Sprite _MenuImageBackground;
    [SerializeField] private Image _levelImageBackground;
    [SerializeField] private TextMeshProUGUI _loadingText;
    /// <summary>
    /// Taken from the loading text's GameObject in Awake; the Show*Visuals methods change the shown
    /// message through it.
    /// </summary>
    private Localize _loadingLocalize;
    [SerializeField] private Image _progressBar;
    [SerializeField] private Image _fadeOverlay;
    #endregion

    #region Loading Settings
    [Header("Loading Settings")]
    public ThreadPriority loadThreadPriority;
    private LoadSceneMode _loadSceneMode = LoadSceneMode.Single;
    /// <summary>
    /// Static fields keep their values across the switch to the loading scene, so what an entry
    /// point sets is still readable by the new instance's Start.
    /// </summary>
    private static bool _networkLoad = false;

    private static AsyncOperation operation;
    private Scene currentScene;
    private static int _levelIndex = 0;
    private static bool _stopLoading = false;
    #endregion

    #region Timing Settings
    [Header("Timing Settings")]
    public float waitOnLoadEnd = 0.25f;
    public float fadeDuration = 0.25f;
    /// <summary>
    /// Seconds to wait for all peers after this client reports its level loaded; past this the
    /// match is quit and the menu loaded.
    /// </summary>
    private float _onlineTimeOutTime = 30f;
    #endregion

    private float _timeAtLevelLoaded = 0;

    private ShowOneRandomImage _showOnImageScript;
    /// <summary>
    /// Counted down each frame by the load loop and reset only by SetMinimumLoadingTime, so once it
    /// reaches zero later loads wait only for the load itself.
    /// </summary>
    private static float _minimumLoadingTime = 5f;
    private static bool _isLoadingMenu = false;

    #region Scene Management
    public static string sceneToLoadName = string.Empty;
    /// <summary>
    /// Build index of the loading scene; every entry point loads this scene first, and its Start
    /// then loads sceneToLoadName.
    /// </summary>
    private static int loadingSceneIndex = 2;
    #endregion

    #region Singleton
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // The Localize component must sit on the same GameObject as the loading text, since
            // the visual methods use it without checks.
            _loadingLocalize = _loadingText.GetComponent<Localize>();
        }
        else
        {
            Destroy(gameObject);
        }
    }
    #endregion

    // Game Manager calls this function after load by menu
    public static void LoadScene(string levelName, int levelIndex = 0)
    {
        _networkLoad = false;
        Application.backgroundLoadingPriority = ThreadPriority.High;
        sceneToLoadName = levelName;

        // should be no network calls, so no haxxing required
        SceneManager.LoadScene(loadingSceneIndex);
    }

    // called from button
    public static void LoadMenuScene()
    {
        // Makes DoneLoading report true, ending the wait loop of a load already running.
        _stopLoading = true;
        _isLoadingMenu = true;
        _networkLoad = false;
        Application.backgroundLoadingPriority = ThreadPriority.High;
        // load loadscene
        sceneToLoadName = "MenuScene";
        // Rise The curtain:
        operation.allowSceneActivation = true;
        SceneManager.LoadScene(loadingSceneIndex, LoadSceneMode.Single);
        if (GameSetupScript.Instance.OnlineMode)
        {
            GameSparksMessages.Instance.QuitMatch();
        }
    }

    // GameSparksMessages calls this function after load by multiplayer server (used by both server and client)
    public static void LoadOnlineScene(string levelName)
    {
        _isLoadingMenu = false;
        _networkLoad = true;
        Application.backgroundLoadingPriority = ThreadPriority.High;
        // load loadscene
        sceneToLoadName = levelName;
        SceneManager.LoadScene(loadingSceneIndex);
    }


    private void Start()
    {
        _showOnImageScript = GetComponent<ShowOneRandomImage>();

        // An empty name means the loading scene opened without an entry point, so no coroutine
        // starts.
        if (sceneToLoadName.Equals(string.Empty)) return; // no scene to load

        // Get level data item
        if (sceneToLoadName == "MenuScene")
        {
            _isLoadingMenu = true;
            _levelImageBackground.sprite = _MenuImageBackground;
            _networkLoad = false;
        }
        else if (LevelDatabase.Instance != null)
        {
            _isLoadingMenu = false;
            // 1 when the track is reversed, selecting the list entry after the level's own.
            var reverseChecker = 0;
            if (GameSetupScript.Instance.ReverseTrack)
            {
                reverseChecker = 1;
            }


            _levelIndex = LevelDatabase.Instance.LevelDataList.Find(x => x.BuildName.Equals(sceneToLoadName)).BuildIndex;
            // Example: a level whose entry has BuildIndex 4 uses entry 4 normally and entry 5 with
            // ReverseTrack set, so a reversed variant must follow its level in LevelDataList.
            var theLevelToLoad = LevelDatabase.Instance.LevelDataList[_levelIndex + reverseChecker];
            SetHeadLightInfo(theLevelToLoad);

            if (_levelImageBackground == null)
            {
                Debug.LogError("[LoadingscreenManager] _levelImageBackground was null????");
            }
            else
            {
                _levelImageBackground.sprite = theLevelToLoad.LevelImage;
            }
        }

        // Shown here so FadeIn in LoadAsync can crossfade it away.
        _fadeOverlay.gameObject.SetActive(true);

        // Cleared so a stop request left from an earlier load does not end this one at once.
        _stopLoading = false;

        StartCoroutine(LoadAsync(sceneToLoadName));
    }

    // start loading operation and complete loading procedure
    private IEnumerator LoadAsync(string sceneName)
    {
        ShowLoadingVisuals();
        // One frame passes so the reset visuals are drawn before the fade and the load start.
        yield return null;

        FadeIn();

        StartOperation(sceneName);
        float lastProgress = 0f;

        if (sceneToLoadName == "MenuScene")
        {
            _isLoadingMenu = true;
        }
        else
        {
            _isLoadingMenu = false;
        }
        // Peer info is requested only for online level loads, not for the menu.
        if (GameSetupScript.Instance.OnlineMode && !_isLoadingMenu)
        {
            GameSparksMessages.Instance.SendRequestPeerIDInfo();
        }

        // wait until loading in complete
        while (!DoneLoading() || _minimumLoadingTime > 0)
        {
            // Both conditions must clear: with a 5 s minimum and loading done after 2 s, the
            // screen stays about 3 s longer.
            _minimumLoadingTime -= Time.deltaTime;
            yield return null;

            // Report progress
            if (!Mathf.Approximately(operation.progress, lastProgress))
            {
                // With activation held, Single-mode progress stalls at 0.9, so the bar only
                // reaches 1 through the completion visuals.
                _progressBar.fillAmount = operation.progress;
                lastProgress = operation.progress;
            }
        }

        Debug.Log("[Loadingscreenamanger]Loading done");

        // show player was not all loaded:
        if (_networkLoad)
        {
            ShowWaitingOtherPlayersVisuals();
        }
        else
        {
            ShowCompletionVisuals();
        }
        yield return new WaitForSeconds(waitOnLoadEnd);
        // Only online level loads report readiness and wait for peers.
        if (_networkLoad && !_isLoadingMenu)
        {
            if (GameSetupScript.Instance.OnlineMode)
            {
                GameSparksMessages.Instance.MssSendLevelLoaded();
                // Start of the timeout window that the wait loop measures against.
                _timeAtLevelLoaded = Time.timeSinceLevelLoad;
            }

            while (!GameSparksMessages.Instance.AreAllLevelsLoaded())
            {
                // Example: reported at 12 s with the 30 s timeout, the match is left once
                // timeSinceLevelLoad passes 42 s.
                if (Time.timeSinceLevelLoad - _timeAtLevelLoaded > _onlineTimeOutTime)
                {
                    LoadMenuScene();
                    GameSparksMessages.Instance.QuitMatch();
                    yield break;
                }
                yield return null;
            }
        }


        if (_networkLoad && !_isLoadingMenu)
        {
            ShowAllOtherPlayersLoadedVisuals();
            _networkLoad = false;
        }
        // Fading back to opaque and waiting fadeDuration keeps the scene switch hidden.
        FadeOut();
        
        // wait for duration fade
        yield return new WaitForSeconds(fadeDuration);

        Debug.Log("[Loadingscreenamanger] ready to activate New scene");

        // Additive loads are already complete, so only the old scene is unloaded; Single loads
        // were held and are released here.
        if (_loadSceneMode == LoadSceneMode.Additive)
        {
            SceneManager.UnloadSceneAsync(currentScene.name);
        }
        else
        {
            operation.allowSceneActivation = true;
        }
    }

    private void StartOperation(string sceneName)
    {
        _stopLoading = false;
        Application.backgroundLoadingPriority = loadThreadPriority;
        operation = SceneManager.LoadSceneAsync(sceneName, _loadSceneMode);

        if (_loadSceneMode == LoadSceneMode.Single)
        {
            // Holds the new scene back until LoadAsync releases it after the fade-out.
            operation.allowSceneActivation = false;
        }
    }

    private bool DoneLoading()
    {
        if (_stopLoading) return true;
        // A Single load with activation held never reaches isDone, so 0.9 progress counts as
        // loaded.
        return (_loadSceneMode == LoadSceneMode.Additive && operation.isDone)
            || (_loadSceneMode == LoadSceneMode.Single && operation.progress >= 0.9f);
    }

    private void FadeIn()
    {
        // The true argument makes the fade ignore Time.timeScale, so it runs even while the game
        // is paused.
        _fadeOverlay.CrossFadeAlpha(0, fadeDuration, true);
    }

    private void FadeOut()
    {
        _showOnImageScript.HideImage();
        _fadeOverlay.CrossFadeAlpha(1, fadeDuration, true);
    }

    private void ShowLoadingVisuals()
    {
        _progressBar.fillAmount = 0;
        // The string is passed to Localize as a term, so the shown text comes from the
        // localization data.
        _loadingLocalize.SetTerm("Loading...");
    }

    private void ShowCompletionVisuals()
    {
        _progressBar.fillAmount = 1;
        _loadingLocalize.SetTerm("LOADING COMPLETE");
    }
    private void ShowWaitingOtherPlayersVisuals()
    {
        _progressBar.fillAmount = 1;
        _loadingLocalize.SetTerm("LOADING COMPLETE: Waiting for other players...");
    }
    private void ShowAllOtherPlayersLoadedVisuals()
    {
        _progressBar.fillAmount = 1;
        _loadingLocalize.SetTerm("LOADING COMPLETE");
    }

    /// <summary>
    /// Sets the minimum loading time for the current scene.
    /// </summary>
    /// <param name="time">New minimum loading time in seconds.</param>
    public void SetMinimumLoadingTime(float time)
    {
        // Static, so it also changes the countdown of a load already in progress.
        _minimumLoadingTime = time;
    }

    /// <summary>
    /// Update the headlight values according to the desired custom level.
    /// </summary>
    /// <param name="theLevelToLoad"></param>
    private void SetHeadLightInfo(LevelData theLevelToLoad)
    {
        // Copies the level's headlight settings into GameSetupScript before the level loads.
        GameSetupScript.Instance.SetHeadLightIntensity(theLevelToLoad.HeadLightIntensity);
        GameSetupScript.Instance.SetHeadLightRange(theLevelToLoad.HeadLightRange);
        GameSetupScript.Instance.SetHeadLightAlwaysOn(theLevelToLoad.HeadLightAlwaysOn);
        Debug.Log("[LoadingScreenManager|SetHeadlightInfo] always on : " + theLevelToLoad.HeadLightAlwaysOn);
    }
}
