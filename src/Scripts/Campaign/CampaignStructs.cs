/*
 * Serializable data classes for campaign setup and progress. Contestants share name, place and
 * score, and each cup combines fixed settings with saved progress.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class CampaignContestant
{
    public string Name;
    public int Position;
    public int Score;
}

[Serializable]
public class CampaignBot: CampaignContestant
{
    public string VehicleConfig;
}

[Serializable]
public class CampaignLevel
{
    public int LevelDataIndex;
    public GameManager.RaceType RaceMode;
}

[Serializable]
public class CampaignCup {
    public Sprite CupImage;
    public int CupNr;
    public string CupName;
    public bool IsLocked;
    public int CupEntryFee;
    /// <summary>
    /// Credits paid per finishing place, indexed by place minus one.
    /// </summary>
    public int[] Prize;

    public List<CampaignLevel> CampaignLevelList;
    public List<BotDifficulty> BotDifficulties;

    /// <summary>
    /// Progress fields that CampaignDatabase saves and restores.
    /// </summary>
    public int currentLevel;
    public bool HasWon;
}
