/*
 * Shows a popup for an incoming online challenge, with the challenger's name and join and decline
 * actions. Static members count the open panels; while any panel is open, the edit and preview
 * buttons in GameSetupScript are disabled, and the last panel destroyed re-enables them. Only the
 * newest panel reacts to the gamepad shortcuts, because each panel takes an increasing ID and
 * Update compares it with the last entry of the shared list. Joining runs a coroutine that moves
 * through the menus to the online friends panel and then accepts the challenge.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;
using Rewired;

using TMPro;
using Prototype.NetworkLobby;

public class InvitationPanel : MonoBehaviour
{
    public string ID;
    public string ChallengeID;
    [HideInInspector]
    public string ChallengerName;

    [SerializeField]
    TextMeshProUGUI ChallengerText;
    [SerializeField]
    Button _joinChallenge;
    [SerializeField]
    Button _declineChallenge;

    /// <summary>
    /// Counts live panels: Awake increments it and OnDestroy decrements it.
    /// </summary>
    public static int InvitePanels = 0;
    static int _nextPanelID = 0;
    /// <summary>
    /// IDs are added in opening order, so the last element belongs to the newest open panel.
    /// </summary>
    static List<int> _openPanelIDs = new List<int>();
    I2.Loc.Localize LocalizeText;
    /// <summary>
    /// Stops the Decline animation trigger from being fired twice; HideInvite checks it.
    /// </summary>
    bool _isHidden;
    int _panelID;
    Player _player;

    void Awake()
    {
        InvitePanels++;
        _panelID = ++_nextPanelID;
        _openPanelIDs.Add(_panelID);
        GameSetupScript.Instance.DisableEditButton = true;
        GameSetupScript.Instance.DisablePrevieuwButton = true;
        _player = ReInput.players.GetPlayer(0);
    }

    void Start()
    {

        //if challenge is current challenge and start is pressed, dont create this invitation panel
        if (GamesparksManager.Instance.isCurrentChallenge(ChallengeID))
        {
            // Awake has already counted this panel, and OnDestroy balances the counters and the ID
            // list.
            Destroy(gameObject);
            return;
        }

        LocalizeText = GetComponentInChildren<I2.Loc.Localize>();
        LocalizeText.SetTerm("Challenged by");
        // The label's current text is used as a format string, so a {0} placeholder in it receives
        // the challenger's name.
        ChallengerText.text = string.Format(ChallengerText.text, ChallengerName);

        // In a game or loading scene, or while already in a challenge or searching for a match,
        // the buttons are hidden and the text is centred, leaving only a notice.
        if (GameSetupScript.Instance.IsThisAGameSceneOrLoading())
        {
            ChallengerText.rectTransform.localPosition = Vector3.zero;
            _joinChallenge.gameObject.SetActive(false);
            _declineChallenge.gameObject.SetActive(false);
        } 
        else if(LobbyMainMenu.Instance.GameSparksClientControl.IsInAChallenge || LobbyMainMenu.Instance.GameSparksClientControl.IsFindingMatch())
        {
            ChallengerText.rectTransform.localPosition = Vector3.zero;
            _joinChallenge.gameObject.SetActive(false);
            _declineChallenge.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Only the newest panel responds. Example: with panels 3 and 5 open, only 5 reacts; after
        // 5 is destroyed, 3 does.
        if (_panelID == _openPanelIDs[_openPanelIDs.Count - 1])
        {
            if (_player.GetButtonDown("UIEdit"))
            {
                DeclineChallenge();
            }
            if ( _player.GetButtonDown("PreviewShip"))
            {
                JoinChallenge();
            }
        }

    }

    public void JoinChallenge()
    {
        StartCoroutine(JoinOnlineLobby());

    }

    public void DeclineChallenge()
    {
        // The Decline trigger animates the panel away, and LobbyMainMenu receives the invitation
        // ID.
        GetComponentInChildren<Animator>().SetTrigger("Decline");
        _isHidden = true;
        LobbyMainMenu.Instance.DeclineChallenge(ID);
    }

    void OnDestroy()
    {
        InvitePanels--;
        _openPanelIDs.Remove(_panelID);
        // The last panel to close restores the preview button. It restores the edit button only
        // when PlayOnline is false.
        if (InvitePanels == 0)
        {
            if (!GameSetupScript.Instance.PlayOnline)
            {
                GameSetupScript.Instance.DisableEditButton = false;
            }
            GameSetupScript.Instance.DisablePrevieuwButton = false;
        }
    }

    IEnumerator JoinOnlineLobby()
    {

        if (LobbyMainMenu.Instance.ForceStart || LobbyMainMenu.Instance.DisplayForceStart || LobbyMainMenu.Instance.GameSparksClientControl.IsFindingMatch())
        {//allready going to the match
            yield break;
        }




        // From offline menus, this backs out of the second screen if it is active, backs out once
        // more, and closes the account details. It then waits one frame and switches to the online
        // menu.
        if (!GameSetupScript.Instance.PlayOnline)
        {
            if (MainMenuScreenBehaviour.Instance.SecondScreenActive)
            {
                MainMenuScreenBehaviour.Instance.GoBackButton();
            }

            MainMenuScreenBehaviour.Instance.GoBackButton();


            if (AccountMenu.Instance.AccountDetailsPanelVisible)
            {//go back to main panel
                AccountMenu.Instance.HideAccountPanel();
            }

            yield return null;

            MainMenuScreenBehaviour.Instance.Online();
            


        }
        else//now online
        {
            // Already online but not in casual: the ranked panel is closed first.
            if (!LobbyMainMenu.Instance.IsInCasual())
            {//exit ranked panel
                LobbyMainMenu.Instance.QuitRankedPanel();
                
            }
        }

        LobbyMainMenu.Instance.ShowFriendsPanel();
        LobbyMainMenu.Instance.RefreshFriendsPanel();
        // Started on this component, so the accept coroutine stops if this panel's object is
        // destroyed or deactivated.
        StartCoroutine(LobbyMainMenu.Instance.GameSparksClientControl.AcceptChallenge(ChallengeID, ID));
        GetComponentInChildren<Animator>().SetTrigger("Decline");
        _isHidden = true;
        //dont show since he will be transferd to lobby


    }

    /// <summary>
    /// Fires the Decline trigger only if the panel is not already hidden, so repeated calls are
    /// harmless.
    /// </summary>
    public void HideInvite()
    {//the animation event is called on hidden (in case animator was bussy)
        if (!_isHidden)
        {
            GetComponentInChildren<Animator>().SetTrigger("Decline");
            _isHidden = true;
        }
    }
}
