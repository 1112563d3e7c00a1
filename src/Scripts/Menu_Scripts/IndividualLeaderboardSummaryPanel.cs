/*
 * Holds the text fields and XUID for one leaderboard row; its click handler does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Prototype.NetworkLobby;
using GameSparks.Api.Responses;

public class IndividualLeaderboardSummaryPanel : MonoBehaviour
{
    public Text RankText;
    public Text EloText;
    public Text NameText;
    public Text CountryText;

    public string XUID;

    public void OnXBOXUserClick()
    {
    }
}
