/*
 * Runs one player's HUD canvas, showing and hiding its timeline, corner shadows, player message,
 * restart countdown and finish text as play moves between phases. SetControlled subscribes
 * instance methods to static GameManager events. Through them, the restart timer appears when the
 * controlled player finishes, and DisplayInfo runs whenever any player finishes. The winner name
 * is static, so one SetInfo call serves every canvas. DisplayInfo compares it with the name taken
 * in SetPlayerID to choose the message.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerCanvas : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _restartTimer;
    [SerializeField] private TextMeshProUGUI _info;

    [SerializeField] private GameObject _timeLine;
    [SerializeField] private GameObject _topLeftShadow;
    [SerializeField] private GameObject _topRightShadow;
    [SerializeField] private GameObject _plrMsg;
    
    /// <summary>
    /// Stays -1 until SetPlayerID stores an index.
    /// </summary>
    private int _playerID = -1;
    private string _playerName;
    private static string _winnerName;
    /// <summary>
    /// Starts true, and the interface methods return early once it is false.
    /// </summary>
    private bool _isControlled = true;
    private Canvas _canvas;
    private int _numberOfPlayers;
    /// <summary>
    /// Applied only offline with more than two players; 0.5 halves every HUD element for split
    /// screen.
    /// </summary>
    private float Scale = 0.5f;


    public void DisableInterface()
    {
        if (!_isControlled)
            return;
        
        _timeLine.SetActive(false);
        _topLeftShadow.SetActive(false);
        _topRightShadow.SetActive(false);
        _plrMsg.SetActive(false);
        _restartTimer.gameObject.SetActive(false);
        _info.gameObject.SetActive(false);
    }

    public void EnableInterface()
    {
        if (!_isControlled)
            return;
        
        _timeLine.SetActive(true);
        _topLeftShadow.SetActive(true);
        _topRightShadow.SetActive(true);
        _plrMsg.SetActive(true);
    }

    /// <summary>
    /// Unlike DisableInterface, this leaves the player message and the restart timer untouched, so
    /// an activated countdown stays visible after finishing.
    /// </summary>
    public void FinishInterface()
    {
        if (!_isControlled)
            return;
        
        _timeLine.SetActive(false);
        _topLeftShadow.SetActive(false);
        _topRightShadow.SetActive(false);
        _info.gameObject.SetActive(false);
    }
    
    public void ActiveRestartTime()
    {
        if(_isControlled && _restartTimer!=null)
            _restartTimer.gameObject.SetActive(true);
    }
    
    void Start()
    {
        _canvas = GetComponent<Canvas>();
        _numberOfPlayers = GameManager.Instance.NumberOfPlayers;
        if (!GameSetupScript.Instance.OnlineMode && _numberOfPlayers > 2)
        {
            _canvas.scaleFactor = Scale;
        }
    }

    private void Update()
    {
        // Stops later Update calls, but the rest of this frame still runs.
        if (!_isControlled)
            enabled = false;
        
        if (_restartTimer.gameObject.activeSelf)
        {
            _restartTimer.text = GameManager.Instance.GetRestartTime();
        }
        
        // Reapplied every frame, not only in Start.
        if (!GameSetupScript.Instance.OnlineMode && _numberOfPlayers > 2)
        {
            _canvas.scaleFactor = Scale;
        }
    }



    public void SetControlled(bool isControlled, bool isFinish = false)
    {
        // A finish call only stops listening for finishes, leaving _isControlled and the
        // restart-timer subscription unchanged.
        if (isFinish)
        {
            try
            {
                GameManager.PlayerHasFinished -= DisplayInfo;
            }
            catch
            {
                Debug.LogError("[PlayerCanvas| RemoveEventError caugth, not doing anything]");
            }
            return;
        }
        _isControlled = isControlled;
        if (isControlled)
        {
      
            // C# multicast delegates allow duplicates, so calling this twice with true adds each
            // handler twice.
            GameManager.ControlledPlayerHasFinished += ActiveRestartTime;
            GameManager.PlayerHasFinished += DisplayInfo;
        }
        else
        {
            try
            {
                GameManager.ControlledPlayerHasFinished -= ActiveRestartTime;
                GameManager.PlayerHasFinished -= DisplayInfo;
            }
            catch
            {
                Debug.LogError("[PlayerCanvas| RemoveEventError caugth, not doing anything]");
            }
        }
    }

    public static void SetInfo(string winnerName)
    {
        _winnerName = winnerName;
    }

    public void DisplayInfo()
    {
        if (_winnerName == null || _winnerName == null)
            return;
        
        _info.gameObject.SetActive(true);
        // The {0} placeholder is filled with the winner's short name after the localisation term
        // is set, so a translated template is formatted too.
        string info = "{0} has finished first";
        if(_winnerName.Equals(_playerName))
            info = "You won";
        _info.text = info;
        _info.GetComponent<I2.Loc.Localize>().SetTerm(info);
        _info.text = string.Format(_info.text, PlayerMessageScript.ShortName(_winnerName));
    }
    
    public void SetPlayerID(int playerIndex)
    {
        _playerID = playerIndex;
        _playerName = GameManager.Instance.GetPlayerdata(playerIndex).PlayerName;
    }

    /// <summary>
    /// Detaches from the static events so they no longer reference this destroyed canvas.
    /// </summary>
    private void OnDestroy()
    {
        if (_isControlled)
        {
            try
            {
                GameManager.ControlledPlayerHasFinished -= ActiveRestartTime;
                GameManager.PlayerHasFinished -= DisplayInfo;
            }
            catch
            {
                Debug.LogError("[PlayerCanvas| RemoveEventError caugth, not doing anything]");
            }
        }
    }
}
