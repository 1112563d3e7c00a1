/*
 * Keeps the list of level definitions alive across scene loads and answers lookups over it: the
 * tutorial level's build name and list position, a build index for a build name, and the next demo
 * level to show. Awake keeps the first instance as the static Instance and destroys the game
 * object of any later copy, so callers reach the list through LevelDatabase.Instance.
 * GetNextDemoSceneName stores its last pick in _indexLastDemoLevel, so repeated calls rotate
 * through the entries flagged IsDemoLevel.
 */
using System.Collections.Generic;
using UnityEngine;

public struct LevelCountDown
{
    public int BonusLaps;
    public int BonusTime;
    public int Tries;

    public int OriginalCountDownTime;
    public int AdditionalTimePerCheckpoint;
    public float BiasTimePerLaps;
    public int Checkpoints;
}


public class LevelDatabase : MonoBehaviour
{
    public static LevelDatabase Instance;

    [SerializeField]
    private List<LevelData> _levelDataList = new List<LevelData>();
    public List<LevelData> LevelDataList
    {
        get { return _levelDataList; }
        set { _levelDataList = value; }
    }
  
    /// <summary>
    /// List position of the demo level returned last; it starts at 0, so the first forward scan
    /// begins at index 1.
    /// </summary>
    private int _indexLastDemoLevel;

    public void Awake()
    {
        DontDestroyOnLoad(this);
        if (Instance == null)
        {
            Instance = this; // set the level databse instance to this instance
        }

        else if (Instance != this)
        {
            Destroy(this.gameObject); // if instance is not this instance remove this instance
        }
    }

    public string GetTutorialName()
    {
        foreach (var level in _levelDataList)
        {
            if (level.isTutorialLevel)
            {
                return level.BuildName;
            }
        }

        // Returned when no entry has isTutorialLevel set.
        return "error";
    }

    public int GetTutorialIndex()
    {
        var count = 0;
        foreach(var level in _levelDataList)
        {
            if(level.isTutorialLevel)
            {
                return count;
            }
            count++;
        }

        // Also returned when no tutorial is flagged, so callers can't tell that case from a
        // tutorial at position 0.
        return 0;
    }

    public int GetLevelBuildIndexByName(string levelName)
    {
        foreach (var level in _levelDataList)
        {
            if (level.BuildName.Equals(levelName))
            {
                return level.BuildIndex;
            }
        }

        // Match is an exact, case-sensitive string comparison against BuildName; -1 signals no
        // match after logging.
        Debug.LogError("[LevelDataBase] GetBuildIndexby name return nothing");

        return -1;
    }

    public string GetNextDemoSceneName()
    {
        
        // Scans forward from the entry after the last pick, then wraps to the start. Example with
        // 10 entries and demos at 2 and 7, last pick 2: this loop returns 7; on the next call it
        // finds nothing in 8..9 and the wrap loop returns 2.
        for (var i = _indexLastDemoLevel + 1; i < LevelDataList.Count; i++)
        {
            if (LevelDataList[i].IsDemoLevel)
            {
                _indexLastDemoLevel = i;
                return LevelDataList[i].BuildName;
            }
        }
        

        for(var i = 0; i < _indexLastDemoLevel; i++)
        {
            if(LevelDataList[i].IsDemoLevel)
            {
                _indexLastDemoLevel = i;
                return LevelDataList[i].BuildName;
            }
        }

        // Reached only when no other demo entry exists, so a single demo level is returned again;
        // with none at all the menu scene name is returned.
        if (LevelDataList[_indexLastDemoLevel].IsDemoLevel)
        {
            return LevelDataList[_indexLastDemoLevel].BuildName;
        }

        return "MenuScene";
    }
}
