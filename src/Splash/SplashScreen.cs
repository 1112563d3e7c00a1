/*
 * Runs the splash screen before the menu. Update counts time from the start and, once ShowTime
 * seconds pass, either sets up and loads the tutorial or loads the menu scene. The tutorial is
 * chosen while the TutorialPlayed preference is not the string true. LoadMenu makes the same
 * choice but loads the menu asynchronously, and only once. Controller connect and disconnect
 * events are logged from Awake until the object is destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using Barebones.MasterServer;
using TMPro;
using Prototype.NetworkLobby;
using Rewired;

public class SplashScreen : MonoBehaviour {
    private float _timer;
    public float ShowTime = 1f;
    public TextMeshProUGUI StartText;
    public SceneField menuScene;
    private I2.Loc.Localize _startTexLocalize;
    /// <summary>
    /// Starts true, so the timer runs from the first frame; StartLoading sets it to true again.
    /// </summary>
    private bool _readyToLoad = true;
    private bool startedMenuLoad;

    [SerializeField]
    private GameObject LoadingImage;
    [SerializeField]
    private GameObject _reviewTextBox;
    [SerializeField]
    private GameObject _demoTextBox;
    [SerializeField]
    private UnityEngine.UI.Button _reviewContinueButton;
    [SerializeField]
    private UnityEngine.UI.Button _demoContinueButton;
    [SerializeField]
    private TMP_Text _demoText;
    public bool StartTutorial;
    private AsyncOperation loadOperation;

    void Awake()
    {
        // These handlers are removed in OnDestroy, so the static events keep no reference to a
        // destroyed splash.
        ReInput.ControllerConnectedEvent += OnControllerConnected;
        ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
        ReInput.ControllerPreDisconnectEvent += OnControllerPreDisconnect;

        _startTexLocalize = StartText.GetComponent<I2.Loc.Localize>();

        LoadingImage.SetActive(false);
    }

    void OnControllerConnected(ControllerStatusChangedEventArgs args)
    {
        Debug.LogError("A controller was connected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);

    }

    void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
    {
        Debug.Log("A controller was disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
    }

    void OnControllerPreDisconnect(ControllerStatusChangedEventArgs args)
    {
        Debug.Log("A controller is being disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
    }

    void OnDestroy()
    {
        ReInput.ControllerConnectedEvent -= OnControllerConnected;
        ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
        ReInput.ControllerPreDisconnectEvent -= OnControllerPreDisconnect;
    }

    // Use this for initialization
    void Start () {
        // Any value other than true, including a missing key, starts the tutorial.
        StartTutorial = !(PlayerPrefs.GetString("TutorialPlayed").Equals("true"));
        _timer = 0f;
 
    }
	
	// Update is called once per frame
	void Update () {

        if (_readyToLoad)
            _timer += Time.deltaTime;

        // With the default ShowTime of 1, loading begins on the first frame after one second has
        // passed.
        if(_timer > ShowTime)
        {
            if(StartTutorial)
                StartTutorialLevel();
            else
                SceneManager.LoadScene(menuScene.SceneName);
        }
	}

    public void LoadMenu()
    {
        if (StartTutorial)
            StartTutorialLevel();
        else if (!startedMenuLoad)
        {
            // The flag makes repeated calls start only one async load.
            startedMenuLoad = true;
            StartCoroutine(LoadAsync(menuScene.SceneName));
        }



    }

    IEnumerator LoadAsync(string sceneName)
    {

        Application.backgroundLoadingPriority = ThreadPriority.Normal;
        
        loadOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);

       
       
        // Activation is allowed, so the new scene replaces the current one as soon as it is
        // loaded; the loop just yields each frame until the load is done.
        loadOperation.allowSceneActivation = true;

        while (!loadOperation.isDone)
        {
            yield return null;
        }
    }

    public void StartLoading()
    {
        _readyToLoad = true;
    }
    
    public void StartTutorialLevel()
    {
        // Sets up a single-player, three-lap, forward-track race with no bots, then loads the
        // tutorial scene through the loading screen.
        GameSetupScript.Instance.ReverseTrack = false;
        GameSetupScript.Instance.EnableTutorial = true;
        GameSetupScript.Instance.Bots = 0;
        GameSetupScript.Instance.Laps = 3;
        GameSetupScript.Instance.NumberOfPlayers = 1;

        LoadingScreenManager.LoadScene("Tutorial",18);
    }

    public void OpenSteamLink()
    {
        // Leaves full screen before opening the store page in the browser.
        Screen.fullScreen = false;
        Application.OpenURL("https://store.steampowered.com/app/621020/Antigraviator/");
    }


}
