/*
 * Turns on the assigned scene sections one at a time over the first frames after this component
 * starts or a scene loads, and logs how much real time each frame took. Update counts frames from
 * 1. Each even frame from 4 to 22 activates one section, and the odd frame after it logs how long
 * that activation frame took. Frame 24 starts the intro camera and the game sequence in game
 * scenes, and frame 25 marks GameManager as fully loaded. GameSetupScript.StartTimerCheck is a
 * shared timestamp that each log reads and then resets.
 */
using UnityEngine;

public class EnableOnStartSequence : MonoBehaviour
{
    #region Public Methods

    #endregion Public Methods

    #region Private Methods

    private void Awake()
    {
        // Stamped in Awake so the first frame's log also covers the time spent before Start.
        GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
    }

    private void Start()
    {
        frameNr = 0;
        // Each later scene load resets the frame count and timestamp, which replays the activation
        // sequence while this component exists.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneWasChanged;
        GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
    }

    private void OnSceneWasChanged(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode sceneMode)
    {
        frameNr = 0;
        GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    private void Update()
    {
        // The counter stops at 32, so Update does nothing after that; frames 26 to 32 match no
        // case and only count.
        if (frameNr < 32)
        {
            // Incrementing before the switch makes the first Update run case 1.
            frameNr++;
            switch (frameNr)
            {
                case 1:
                    // Logs the seconds since the last stamp and then stamps again, so each figure
                    // is the cost of one frame, e.g. the frame 5 log measures the frame in which
                    // Level4 was activated.
                    Debug.Log("EnableOnStartSequence|Frame 1] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    break;

                case 2:
                    Debug.Log("EnableOnStartSequence|Frame 2] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    break;

                case 3:
                    Debug.Log("EnableOnStartSequence|Frame 3] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    break;

                case 4:
                    Debug.Log("EnableOnStartSequence|Frame 4  ] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    // Every section is null-checked, so a scene can leave any of them unassigned
                    // and that frame simply passes.
                    if (Level4 != null)
                    {
                        Level4.SetActive(true);
                    }

                    break;

                case 5:
                    Debug.Log("EnableOnStartSequence|Frame 5 level4] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    break;

                case 6:
                    Debug.Log("EnableOnStartSequence|Frame 6 ] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    if (AITArgets != null)
                    {
                        AITArgets.SetActive(true);
                    }

                    break;

                case 7:
                    Debug.Log("EnableOnStartSequence|Frame 7 AITArget] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    break;

                case 8:
                    Debug.Log("EnableOnStartSequence|Frame 8] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    if (Mainspline != null)
                    {
                        Mainspline.SetActive(true);
                    }

                    break;

                case 9:
                    Debug.Log("EnableOnStartSequence|Frame 9 MainSpline] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    break;

                case 10:
                    Debug.Log("EnableOnStartSequence|Frame 10 ] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    if (Traps != null)
                    {
                        Traps.SetActive(true);
                    }

                    break;

                case 11:
                    Debug.Log("EnableOnStartSequence|Frame 11 Traps] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    break;

                case 12:
                    Debug.Log("EnableOnStartSequence|Frame 12 ] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    if (Level != null)
                    {
                        Level.SetActive(true);
                    }
                    // The post-processing volume is set up only in game scenes, on the same frame
                    // the main Level object comes on.
                    if(GameSetupScript.Instance.IsThisAGameScene())
                    {
                        ObjectManager.Instance.InitialisePostProcessingVolume();
                    }
                    break;

                case 13:
                    Debug.Log("EnableOnStartSequence|Frame 13 Level] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    break;

                case 14:
                    Debug.Log("EnableOnStartSequence|Frame 14 ] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    if (Roads != null)
                    {
                        Roads.SetActive(true);
                    }

                    break;

                case 15:
                    Debug.Log("EnableOnStartSequence|Frame 15 Roads] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    break;

                case 16:
                    Debug.Log("EnableOnStartSequence|Frame 16] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    if (Level3 != null)
                    {
                        Level3.SetActive(true);
                    }

                    break;

                case 17:
                    Debug.Log("EnableOnStartSequence|Frame 17 Level3] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    break;

                case 18:
                    Debug.Log("EnableOnStartSequence|Frame 18] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    if (Level5 != null)
                    {
                        Level5.SetActive(true);
                    }

                    break;

                case 19:
                    Debug.Log("EnableOnStartSequence|Frame 19 Level5] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    break;

                case 20:
                    Debug.Log("EnableOnStartSequence|Frame 20] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    if (Level6 != null)
                    {
                        Level6.SetActive(true);
                    }

                    break;

                case 21:
                    Debug.Log("EnableOnStartSequence|Frame 21 Level6] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    break;

                case 22:
                    Debug.Log("EnableOnStartSequence|Frame 22] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    if (IntroEnv != null)
                    {
                        IntroEnv.SetActive(true);
                    }

                    break;

                case 23:
                    Debug.Log("EnableOnStartSequence|Frame 23 intro] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    break;

                case 24:
                    Debug.Log("EnableOnStartSequence|Frame 24] time= " + (Time.realtimeSinceStartup - GameSetupScript.StartTimerCheck));
                    GameSetupScript.StartTimerCheck = Time.realtimeSinceStartup;
                    // In game scenes the swooping intro camera is set before GameManager starts
                    // its sequence, and only after every section above has been activated.
                    if (GameSetupScript.Instance.IsThisAGameScene())
                    {
                        ObjectManager.Instance.SetSwoopingIntroCamera();
                        GameManager.Instance.StartSequence();
                    }
                    break;

                case 25:
                    // The GameManager null check covers scenes without one; setting the flag here
                    // means everything above has already run.
                    if (GameManager.Instance != null)
                    {
                        GameManager.Instance.EverythingLoadedIn = true;
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Clears the loaded flag so GameManager does not keep reporting a finished load once this
    /// object is gone.
    /// </summary>
    private void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.EverythingLoadedIn = false;
        }
    }

    #endregion Private Methods

    #region Private Fields

    /// <summary>
    /// Sections turned on by SetActive(true), each on its own frame in the order given above; any
    /// left empty is skipped.
    /// </summary>
    [SerializeField] private GameObject IntroEnv;
    [SerializeField] private GameObject AITArgets;

    [SerializeField] private GameObject Mainspline;
    [SerializeField] private GameObject Traps;
    [SerializeField] private GameObject Level;
    [SerializeField] private GameObject Roads;
    [SerializeField] private GameObject Level3;
    [SerializeField] private GameObject Level4;
    [SerializeField] private GameObject Level5;
    [SerializeField] private GameObject Level6;

    /// <summary>
    /// Frames counted since Start or the last scene load, capped at 32.
    /// </summary>
    private int frameNr;

    private int disableNr;

    #endregion Private Fields
}
