/*
 * Drives one row of the friends list: inviting a friend, accepting or declining a challenge that
 * friend sent, kicking them, and switching the row between its invite and join button groups. Each
 * action reads and updates state held by the LobbyMainMenu and GamesparksManager singletons, keyed
 * by the row's ID. Most actions are refused while a force start is pending or shown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using I2.Loc;
using Prototype.NetworkLobby;

public class IndividualFriendPanel : MonoBehaviour
{
    public Color ReadyColor;
    public Color DefaultColor;

    public Text Position;
    public Text DisplayName;
    public Image PlayerImage;
    public Image HostIcon;
    public string ID;
    public string ChallengeID;
    public Image PanelImage;
    public Button InviteButton;
    public Button JoinButton;
    public Button DeclineButton;
    public Button KickButton;

    [SerializeField]
    private Transform InviteParent;
    [SerializeField]
    private Transform JoinParent;

    private bool _wait;

    /// <summary>
    /// Refuses when the friend is already in the challenge we are in, has already been invited, or
    /// a force start is pending. Otherwise it records the invite before sending it, so a second
    /// click fails the already-invited check.
    /// </summary>
    public void InviteFriends()
    {

		if ((LobbyMainMenu.Instance.GameSparksClientControl.IsInAChallenge && GameSetupScript.Instance.IsFriendAlreadyInChallenge (ID)) || LobbyMainMenu.Instance.PlayerAlreadyInvited (ID) || LobbyMainMenu.Instance.ForceStart || LobbyMainMenu.Instance.DisplayForceStart)
			return;

        LobbyMainMenu.Instance.AddPlayerInvite(ID);

        StartCoroutine(GamesparksManager.Instance.SendInvitationToFriend(ID));
        StartCoroutine(TimerSpam());
		

    }

    public void JoinChallenger()
    {

		// Hides the matching invitation popup even when the join is refused below; Find takes the
		// first challenge from this player.
		if (LobbyMainMenu.Instance.Challenges.Exists (x => x.PlayerID.Equals (ID)))
		{
			var find = LobbyMainMenu.Instance.Challenges.Find (x => x.PlayerID.Equals (ID));
			if (find.InvitationPanel != null)
				find.InvitationPanel.HideInvite ();
		}

		// A challenge whose ID is the one we are already in is not accepted again.
		if (LobbyMainMenu.Instance.ForceStart || LobbyMainMenu.Instance.DisplayForceStart || LobbyMainMenu.Instance.GameSparksClientControl.IsFindingMatch() || ChallengeID == GamesparksManager.Instance.CurrentChallengeID)
        {            
            return;
        }
               
		StartCoroutine (LobbyMainMenu.Instance.GameSparksClientControl.AcceptChallenge (ChallengeID, ID));
        LobbyMainMenu.Instance.RemoveChallengePanel(this, ID);
        
    }

    /// <summary>
    /// Shows the sent label for 25 seconds, then restores the plain invite label; the button stays
    /// clickable meanwhile.
    /// </summary>
    IEnumerator TimerSpam()
    {
        InviteButton.GetComponentInChildren<Localize>().SetTerm("Invite sent");
        yield return new WaitForSeconds(25f);
        InviteButton.GetComponentInChildren<Localize>().SetTerm("Invite");
    }

    public void DeclineChallenge()
    {

		if (LobbyMainMenu.Instance.Challenges.Exists (x => x.PlayerID.Equals (ID)))
		{
			var find = LobbyMainMenu.Instance.Challenges.Find (x => x.PlayerID.Equals (ID));
			if (find.InvitationPanel != null)
				find.InvitationPanel.HideInvite ();
		}

		LobbyMainMenu.Instance.DeclineChallenge(ID);
    }

    /// <summary>
    /// Each Display method shows one of the invite and join groups, hides the other, and sets
    /// whether the shown group's first child Button can be clicked. This inactive variant also
    /// keeps the sent label for a friend already invited.
    /// </summary>
    public void DisplayInactiveInviteButton()
    {
        InviteParent.gameObject.SetActive(true);
        InviteParent.GetComponentInChildren<Button>().interactable = false;

        JoinParent.gameObject.SetActive(false);

        if (LobbyMainMenu.Instance.PlayerAlreadyInvited(ID))
            InviteButton.GetComponentInChildren<Localize>().SetTerm("Invite sent");
    }

    public void DisplayInviteButton()
    {
        InviteParent.gameObject.SetActive(true);
        InviteParent.GetComponentInChildren<Button>().interactable = true;
        JoinParent.gameObject.SetActive(false);
    }

    public void DisplayInactiveJoinButton()
    {
        InviteParent.gameObject.SetActive(false);

        JoinParent.gameObject.SetActive(true);
        JoinParent.GetComponentInChildren<Button>().interactable = false;
    }

    public void DisplayJoinButton()
    {
        InviteParent.gameObject.SetActive(false);

        JoinParent.gameObject.SetActive(true);
        JoinParent.GetComponentInChildren<Button>().interactable = true;
    }

    public void KickPlayer()
    {
        // Kicking from the current challenge is blocked while a force start is pending or shown.
        if (LobbyMainMenu.Instance.ForceStart || LobbyMainMenu.Instance.DisplayForceStart)
        {

            return;
        }

        GamesparksManager.Instance.KickPlayer(ID, GamesparksManager.Instance.CurrentChallengeID, true);
    }

}
