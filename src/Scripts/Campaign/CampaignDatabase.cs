/*
 * Converts campaign state to and from a CampaignDatabaseData snapshot that SaveManager stores.
 * Saving reads cups, bots, the current cup, level records and the player from CampaignData,
 * CampaignManager and LevelDatabase in one pass. Loading gives each section its own coroutine, so
 * the lists fill one entry per frame over several frames, while the player fields are copied at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LiteDB;

public class CampaignDatabase : MonoBehaviour
{
    public static CampaignDatabase Instance;

    void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
            // Persistence applies only to the first instance; later duplicates are destroyed.
            DontDestroyOnLoad(this);
        }
        else if(Instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void SaveCampaign()
    {
        CampaignDatabaseData data = new CampaignDatabaseData();
        SendValue(data);
        SaveManager.SaveCampaign(data);
    }

    /// <summary>
    /// Returns whether SaveManager reports a loaded save file. The loaded data is applied either
    /// way, and null data is only logged.
    /// </summary>
    public bool LoadCampaign()
    {
        Takevalue(SaveManager.LoadCampaignData());
        return SaveManager.hasLoadedSaveFile();
    }

    void SendValue(CampaignDatabaseData data)
    {
        SendCampaignCupsValue(data, CampaignData.Instance.CampaignCups);
        SendCampaignBotsValue(data, CampaignData.Instance.CampaignBots);
        SendCurrentCupValue(data, CampaignManager.Instance.GetCurrentCup());
        SendLevelValue(data, LevelDatabase.Instance.LevelDataList);
        data.PlayerInfo = CampaignManager.Instance.Player;
    }

    void SendCampaignCupsValue(CampaignDatabaseData data,List<CampaignCup> campaignCups)
    {
        for(int i = 0; i < campaignCups.Count; i++)
        {
            // A local declared without new, so every field must be set before Add.
            CupInfo info;
            // The cup number is saved as its list index and restored into CupNr on load.
            info.currentCup = i;
            info.currentLevel = campaignCups[i].currentLevel;
            info.HasWon = campaignCups[i].HasWon;
            info.IsLocked = campaignCups[i].IsLocked;
            data.CupInfos.Add(info);
        }
    }

    void SendCampaignBotsValue(CampaignDatabaseData data,List<CampaignBot> campaignBots)
    {
        for (int i = 0; i < campaignBots.Count; i++)
        {
            BotInfo info;
            info.Position = campaignBots[i].Position;
            info.Score = campaignBots[i].Score;
            info.Name = campaignBots[i].Name;
            info.VehicleConfig = campaignBots[i].VehicleConfig;
            data.BotInfos.Add(info);
        }
    }

    void SendCurrentCupValue(CampaignDatabaseData data, CampaignCup CurrentCup)
    {
        if (CurrentCup != null)
        {
            data.CurrentCup.currentCup = CurrentCup.CupNr;
            data.CurrentCup.currentLevel = CurrentCup.currentLevel;
            data.CurrentCup.HasWon = CurrentCup.HasWon;
        }
        else
        {
            // -1 marks "no current cup"; TakeCurrentCupValue turns any negative value back into
            // null.
            data.CurrentCup.currentCup = -1;
        }
    }

    void SendLevelValue(CampaignDatabaseData data, List<LevelData> levelDataList)
    {
        for (int i = 0; i < levelDataList.Count; i++)
        {
            LevelInfo info;
            info.PBRecord = levelDataList[i].PBRecord;
            info.WRRecord = levelDataList[i].WRRecord;
            data.LevelInfos.Add(info);
        }
    }

    void Takevalue(CampaignDatabaseData data)
    {
        if(data == null)
        {
            Debug.LogError("[CampaignDatabase|TakeValue data==null");
            return;
        }
        // Unity runs each coroutine up to its first yield at once, so cup 0 is applied before
        // TakeCurrentCupValue starts, but later cups arrive on later frames.
        StartCoroutine(TakeCampaignCupsValue(data.CupInfos));
        StartCoroutine(TakeCampaignBotsValue(data.BotInfos));
        StartCoroutine(TakeCurrentCupValue(data.CurrentCup));
        StartCoroutine(TakeLevelValue(data.LevelInfos));
        if(data.PlayerInfo == null)
        {
            Debug.LogError("[CampaignDatabase|TakeValue data.PlayerInfo==null");
        }
        else
        {
            CampaignManager.Instance.Player.Name = data.PlayerInfo.Name;
            CampaignManager.Instance.Player.Position = data.PlayerInfo.Position;
            CampaignManager.Instance.Player.Score = data.PlayerInfo.Score;
        }


    }

    IEnumerator TakeCampaignCupsValue(List<CupInfo> CupInfos)
    {
        List<CampaignCup> campaignCups = CampaignData.Instance.CampaignCups;
        for (int i = 0; i < CupInfos.Count; i++)
        {
            // Grows the list when the save holds more entries than the scene data. Existing
            // entries beyond the save's count are left as they are.
            if (campaignCups.Count == i)
            {
                campaignCups.Add(new CampaignCup());
            }
            campaignCups[i].CupNr = i;
            campaignCups[i].currentLevel = CupInfos[i].currentLevel;
            campaignCups[i].HasWon = CupInfos[i].HasWon;
            campaignCups[i].IsLocked = CupInfos[i].IsLocked;
            // One entry per frame, so the work spreads over CupInfos.Count frames.
            yield return null;
        }
    }

    IEnumerator TakeCampaignBotsValue(List<BotInfo> BotInfos)
    {
        List<CampaignBot> campaignBots = CampaignData.Instance.CampaignBots;
        for (int i = 0; i < BotInfos.Count; i++)
        {
            if (campaignBots.Count == i)
            {
                campaignBots.Add(new CampaignBot());
            }
            campaignBots[i].Position = BotInfos[i].Position;
            campaignBots[i].Score = BotInfos[i].Score;
            campaignBots[i].Name = BotInfos[i].Name;
            campaignBots[i].VehicleConfig = BotInfos[i].VehicleConfig;
            yield return null;
        }
    }

    IEnumerator TakeCurrentCupValue(CupInfo CurrentCup)
    {
        CampaignCup cup;
        if(CurrentCup.currentCup < 0)
        {
            cup = null;
        }
        else
        {
            // Indexes the list as it stands at this moment, so the saved cup index must already
            // exist in CampaignCups.
            cup = CampaignData.Instance.CampaignCups[CurrentCup.currentCup];
        }
            
        // Passing null clears the current cup; SetCurrentCup then skips the selection UI update.
        CampaignManager.Instance.SetCurrentCup(cup);

        yield return null;
    }

    IEnumerator TakeLevelValue(List<LevelInfo> LevelInfos)
    {
        List<LevelData> levelData = LevelDatabase.Instance.LevelDataList;

        for (int i = 0; i < LevelInfos.Count; i++)
        {
            if (levelData.Count == i)
            {
                levelData.Add(new LevelData());
            }
            levelData[i].PBRecord = LevelInfos[i].PBRecord;
            levelData[i].WRRecord = LevelInfos[i].WRRecord;
            yield return null;
        }
    }
}
