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

    void SendCampaignCupsValue(CampaignDatabaseData data,List<CampaignCup> CupInfos)
    {
        for(int i = 0; i < CupInfos.Count; i++)
        {
            CupInfo info;
            info.currentCup = i;
            info.currentLevel = CupInfos[i].currentLevel;
            info.HasWon = CupInfos[i].HasWon;
            info.IsLocked = CupInfos[i].IsLocked;
            data.CupInfos.Add(info);
        }
    }

    void SendCampaignBotsValue(CampaignDatabaseData data,List<CampaignBot> BotInfos)
    {
        for (int i = 0; i < BotInfos.Count; i++)
        {
            BotInfo info;
            info.Position = BotInfos[i].Position;
            info.Score = BotInfos[i].Score;
            info.Name = BotInfos[i].Name;
            info.VehicleConfig = BotInfos[i].VehicleConfig;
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
            data.CurrentCup.currentCup = -1;
        }
    }

    void SendLevelValue(CampaignDatabaseData data, List<LevelData> LevelInfos)
    {
        for (int i = 0; i < LevelInfos.Count; i++)
        {
            LevelInfo info;
            info.PBRecord = LevelInfos[i].PBRecord;
            info.WRRecord = LevelInfos[i].WRRecord;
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
        List<CampaignCup> campaignData = CampaignData.Instance.CampaignCups;
        for (int i = 0; i < CupInfos.Count; i++)
        {
            if (campaignData.Count == i)
            {
                campaignData.Add(new CampaignCup());
            }
            campaignData[i].CupNr = i;
            campaignData[i].currentLevel = CupInfos[i].currentLevel;
            campaignData[i].HasWon = CupInfos[i].HasWon;
            campaignData[i].IsLocked = CupInfos[i].IsLocked;
            yield return null;
        }
    }

    IEnumerator TakeCampaignBotsValue(List<BotInfo> BotInfos)
    {
        List<CampaignBot> campaignData = CampaignData.Instance.CampaignBots;
        for (int i = 0; i < BotInfos.Count; i++)
        {
            if (campaignData.Count == i)
            {
                campaignData.Add(new CampaignBot());
            }
            campaignData[i].Position = BotInfos[i].Position;
            campaignData[i].Score = BotInfos[i].Score;
            campaignData[i].Name = BotInfos[i].Name;
            campaignData[i].VehicleConfig = BotInfos[i].VehicleConfig;
            yield return null;
        }
    }

    IEnumerator TakeCurrentCupValue(CupInfo CurrentCup)
    {
        CampaignCup campaignData;
        if(CurrentCup.currentCup < 0)
        {
            campaignData = null;
        }
        else
        {
            campaignData = CampaignData.Instance.CampaignCups[CurrentCup.currentCup];
        }
            
        CampaignManager.Instance.SetCurrentCup(campaignData);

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
