using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Menu entry and race settings for one level.
/// </summary>
[System.Serializable]
public class LevelData
{
    public Sprite LevelImage; //image to serve as button
    public string LevelName; //name on button
    [Space(10)]
    public int BuildIndex; // playstore build index records
    public int XBOXBuildIndex;
    public string BuildName; // build name
    public LevelWorld LevelWorld; //world where its in in main menu
    [Space(10)]
    public bool IsDemoLevel;
    public bool IsLocked; //locked level
    public bool IsReverseLevel; // is reverse track
    public bool isTutorialLevel; //only one of the level allow to be check, is tutorial level

    public bool TestMap;

    public GameManager.RaceType RaceMode; //currrent race mode, depends on what the player is set in the setting

    [SerializeField]
    [Header("Records")]
    public Dictionary<string, float> WRRecord = new Dictionary<string, float>(); //all world record for countdown and endless race
    public Dictionary<string, float> PBRecord = new Dictionary<string, float>(); //all personal best record for countdown and endless race

    [Header("CountDown")]
    public float originalCountDown; // original count down time
    public float AdditionalTimePerCheckpoint; //additional count down time for each checkpoint
    public float BiasTimePerLaps; //fine tuning 
    public bool HeadLightAlwaysOn; //if true, race begins with headlight on
    [Header("HeadLights")]
    [Space(10)]
    public float HeadLightIntensity = 3f;
    public float HeadLightRange = 125f;
    [Space(10)]
    public List<CheckPointsData> CheckpointDatas; // positions are broken down into 0-1, represent the position in game

    /// <summary>
    /// Adds one entry per RaceType below Count, keyed by the enum name and set to 0. RefreshRecords
    /// looks values up by the same name and treats 0 as no record.
    /// </summary>
    public LevelData ()
    {
        //initialize record dictionary
        for (int i = 0; i < (int)GameManager.RaceType.Count; i++)
        {
            WRRecord.Add(((GameManager.RaceType)i).ToString(), 0);
            PBRecord.Add(((GameManager.RaceType)i).ToString(), 0);
        }
    }
}

[System.Serializable]
public class CheckPointsData
{
    public Vector2 Offset;
    [Range(0, 1)]
    public float Positions;
    public GameObject Prefabs;
}
