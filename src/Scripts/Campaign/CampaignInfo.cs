/*
 * Fills the end-of-cup result panel from the finish that CampaignManager recorded: a placing word,
 * the cup image for a win, the prize in credits and one of four localized messages. Each localized
 * term is set first, and the text it produces is then used as a format string for the prize and
 * placing. Closing the panel resets the recorded finish to -1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using I2.Loc;
using System;

public class CampaignInfo : MonoBehaviour {

    [SerializeField] TextMeshProUGUI _topText;
    [SerializeField] TextMeshProUGUI _info;
    [SerializeField] Button _closeButton;
    [SerializeField] Image _cupImage;
    [SerializeField] List<Sprite> _CupImages;
    [SerializeField] Localize _suffix;
    [SerializeField] GameObject _disconnectionPanel;
    Localize _topLocalize;
    Localize _infoLocalize;
    private void Start()
    {
        _cupImage.gameObject.SetActive(false);
        _topLocalize = _topText.GetComponent<Localize>();
        _infoLocalize = _info.GetComponent<Localize>();
        EventSystem.current.SetSelectedGameObject(GetComponentInChildren<Button>().gameObject);
        CampaignManager.Instance.DisplayInfo = false;
        // True when the finished cup is the last one in CampaignCups.
        bool gameFinished = (CampaignManager.Instance.LastCampaignWon == CampaignData.Instance.CampaignCups.Count-1)?true :false;
        String playerName = SaveManager.GetDisplayName();
        // The player entry is matched by display name, so that name must be present in the
        // leaderboard.
        CampaignContestant player = CampaignManager.Instance.ContestantLeaderboardInfo.Find(x => x.Name == playerName);
        int pos = player.Position;
        
        switch (pos)
        {
            case 1:
                _suffix.SetTerm("First");
                _cupImage.gameObject.SetActive(true);
                // Cup sprites are indexed by cup number.
                _cupImage.sprite = _CupImages[CampaignManager.Instance.LastCampaignWon];
                break;
            case 2:
                _suffix.SetTerm("Second");
                break;
            case 3:
                _suffix.SetTerm("Third");
                break;
            default:
                break;
        }
        // Reads the text the suffix term just produced; places 4 and lower keep whatever text it
        // already held.
        String posString = _suffix.GetComponent<Text>().text;
        // Places 1 to 3 read the cup's Prize at LastCampaignPos minus one, so second place reads
        // Prize[1]. Places 4 and below get 0.
        int prize = (player.Position >= 4) ? 0 : CampaignData.Instance.CampaignCups[CampaignManager.Instance.LastCampaignWon].Prize[CampaignManager.Instance.LastCampaignPos - 1];
        if (player.Position == 1 && gameFinished != false)
        {
            _infoLocalize.SetTerm("Game is finished");
            _info.text = string.Format(_info.text, GameManager.AddDotsToCredits(prize.ToString()));
        }
        else if(player.Position == 1 && CampaignManager.Instance.NextCupHasBeenUnlock)
        {
            _infoLocalize.SetTerm("First place text");
            _info.text = string.Format(_info.text, GameManager.AddDotsToCredits(prize.ToString()));
        }
        else if (player.Position < 4)
        {
            // A win that neither finishes the game nor unlocks a cup also lands here.
            _infoLocalize.SetTerm("Lead place text");
            _info.text = string.Format(_info.text, posString, GameManager.AddDotsToCredits(prize.ToString()));
        }
        else
        {
            _topLocalize.SetTerm("Failed campaign title");
            _infoLocalize.SetTerm("Failed campaign text");
        }
        StartCoroutine(PlayerDetailsCanvas.Instance.RefreshCredits());
        EventSystem.current.firstSelectedGameObject = null;
        // Cleared so the unlock message shows only once.
        CampaignManager.Instance.NextCupHasBeenUnlock = false;
        if (_disconnectionPanel.activeSelf)
        {
            _disconnectionPanel.GetComponentInChildren<Button>();
        }
        else
        {
            _closeButton.Select();
        }
    }

    public void CloseCampaignInfo()
    {
        _cupImage.gameObject.SetActive(false);
        // -1 marks that no finished cup is waiting to be shown.
        CampaignManager.Instance.LastCampaignWon = -1;
        CampaignManager.Instance.LastCampaignPos = -1;
    }
}
