/*
 * Keeps one static save record for the game and stores it as a DES-encrypted, binary-serialized
 * file under Application.persistentDataPath, with an optional per-user suffix in the file name.
 * SetAndLoadUser sets that suffix, loads the file or creates it, and then unlocks each virtual
 * good listed in the record through ItemDatabase. The static accessors read and write fields of
 * the shared SaveData. The campaign, achievement and Xbox setters write to disk at once; the
 * player-detail setters change memory only and are stored at the next SaveAll. CompareSaveVersions
 * compares a remote timestamp with the local one to flag whether the remote copy is older.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;


public class SaveManager : MonoBehaviour {


    #region SaveData
    /// <summary>
    /// The UTF-8 bytes of Key serve as both the DES key and the IV in SaveAll and LoadAll. DES
    /// takes exactly 8 bytes, so a string of another byte length makes the key assignment throw.
    /// </summary>
    static readonly string Key = "CHANGEME";
    /// <summary>
    /// The one in-memory record shared by every accessor. It stays null until LoadAll runs, which
    /// is why the accessors check for null before using it.
    /// </summary>
    static SaveData _saveData;
    /// <summary>
    /// hasLoaded and isLoading together make LoadAll a no-op after the first call. Unload clears
    /// only these flags and leaves _saveData in place until the next load replaces it.
    /// </summary>
    static bool hasLoaded = false;
    static bool isLoading = false;
    /// <summary>
    /// The full path is persistentDataPath/DataFile + _pcUserIdentifier + ".dat". For example, id
    /// "abc" gives "SaveFile2abc.dat" and an empty id gives "SaveFile2.dat".
    /// </summary>
    const string DataFile = "SaveFile2";
    static string _pcUserIdentifier = string.Empty;

    static bool GSTimeStampSet = false;
    /// <summary>
    /// Set to true only when the remote timestamp is more than 20 seconds older than the local save
    /// and the local stamp is a real date.
    /// </summary>
    public static bool GamesparkIsOutOfDate = false;



    /// <summary>
    /// Reads _saveData without a null check, so the save must be loaded first. Example: remote
    /// 12:00:00 and local 12:00:30 give a negative CompareTo and a 30 s gap, so the flag becomes
    /// true. Remote 12:00:10 and local 12:00:20 give a 10 s gap, so it is false. A newer remote
    /// stamp is always false.
    /// </summary>
    public static void CompareSaveVersions(string GS){
        // SpecifyKind only relabels the parsed value as UTC; it does not shift the clock time.
        GamesparksManager.GSTimeStamp = System.DateTime.SpecifyKind(DateTime.Parse(GS), DateTimeKind.Utc);
        GSTimeStampSet = true;
        Debug.Log("TimeStamp:"+ GamesparksManager.GSTimeStamp);
        Debug.Log("Save data :" + _saveData);
        int resultGS = GamesparksManager.GSTimeStamp.CompareTo(_saveData.SaveDataTimeStamp);
        double timeDif = Math.Abs(GamesparksManager.GSTimeStamp.Subtract(_saveData.SaveDataTimeStamp).TotalSeconds);

        if (resultGS < 0 && timeDif > 20)
        {
            if (_saveData.SaveDataTimeStamp.Year < 2010) // this is kappa-thefuck, but somehow if never been loaded correctly then the value is Timestamp(0).utc
                GamesparkIsOutOfDate = false;
            else
                GamesparkIsOutOfDate = true;
        }
        else {
            GamesparkIsOutOfDate = false;
        }
    }

    // method for setting specific save data path;
    public static IEnumerator SetAndLoadUser(string PCUSerID = "")
    {
        Debug.Log("[SaveManager] Loading in SaveData");
        // The suffix must be set before LoadAll, because it picks the file. LoadAll returns early
        // once loaded, so switching users needs Unload first.
        _pcUserIdentifier = PCUSerID;
        LoadAll();
        // Each stored key is looked up in ItemDatabase and unlocked, so goods bought earlier are
        // available again after loading.
        foreach (var vg in GetVirtualsGoods())
        {
            ItemDatabase.Instance.UnlockItem(ItemDatabase.Instance.FindVirtualGood(vg.Key));
        }

        // All the work runs on the first step of the coroutine; this yield only ends it.
        yield return null;
    }

    void SaveAllToGS()
    {

    }

    void LoadAllFromGS()
    {

    }

    /// <summary>
    /// Lets a later SetAndLoadUser read the file again, for example under a different user suffix.
    /// </summary>
    public static void Unload()
    {
        hasLoaded = false;
        isLoading = false;
    }

    /// <summary>
    /// Stamps the record, then writes the whole SaveData. FileMode.Create truncates any older file,
    /// so each save replaces the previous contents completely.
    /// </summary>
    public static void SaveAll()
    {
       // Local clock time is relabeled as UTC. CompareSaveVersions compares the remote stamp
       // against this value.
       _saveData.SaveDataTimeStamp = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc);
        // When online, the remote timestamp is updated too, so both sides carry a matching save
        // time.
        if (GamesparksManager.Instance.IsOnline)
        {
            GamesparksManager.Instance.SetTimeStamp();
        }
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Path.Combine(Application.persistentDataPath, DataFile + _pcUserIdentifier + ".dat"), FileMode.Create);
            DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
            cryptic.Key = UTF8Encoding.UTF8.GetBytes(Key);
            cryptic.IV = UTF8Encoding.UTF8.GetBytes(Key);
            ICryptoTransform encrypt = cryptic.CreateEncryptor();
            // Disposing the CryptoStream writes the final padded block. Without it, the file would
            // be cut short and could not be decrypted.
            using (CryptoStream _cryptoStream = new CryptoStream(file, encrypt, CryptoStreamMode.Write))
            {
                bf.Serialize(_cryptoStream, _saveData);
            }
            file.Close();
    }

    static void LoadAll()
    {

        Debug.Log("SaveManager|LoadAll] hasLoaded: " + hasLoaded + " isLoading: " + isLoading);
        // Re-entry guard: a second call during or after a load keeps the current record.
        if (hasLoaded || isLoading) return;
        isLoading = true;
        // With no file, a fresh record is written at once. This path skips SetLoadedValues, so
        // TimesOpened is not incremented here.
        if (!File.Exists(Path.Combine(Application.persistentDataPath, DataFile + _pcUserIdentifier + ".dat")))
        {
            Debug.LogError("No DataFile found");
            _saveData = new SaveData();
            SaveAll();///make first file
            hasLoaded = true;
            return;
        }

            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Path.Combine(Application.persistentDataPath, DataFile + _pcUserIdentifier + ".dat"), FileMode.Open);

        // Any decrypt or deserialize failure, such as a damaged file or changed data classes,
        // lands in the catch. The catch continues with a new empty record, and the unreadable file
        // stays on disk until the next SaveAll overwrites it.
        try
        {
            DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
            cryptic.Key = UTF8Encoding.UTF8.GetBytes(Key);
            cryptic.IV = UTF8Encoding.UTF8.GetBytes(Key);
            ICryptoTransform decrypt = cryptic.CreateDecryptor();
            using (CryptoStream _cryptoStream = new CryptoStream(file,decrypt, CryptoStreamMode.Read))
            {
                _saveData = (SaveData)bf.Deserialize(_cryptoStream);

            }
            file.Close();
            // Passing false bumps TimesOpened in memory without writing the file straight after
            // reading it.
            SetLoadedValues(false);
        }
        catch
        {
            _saveData = new SaveData();
            file.Close();
            SetLoadedValues(false);
            Debug.LogError("errorReading SaveFile");
        }

    }

    /// <summary>
    /// Marks the load as finished, guarantees a non-null record and counts one more opening. With
    /// the default true it also writes the file.
    /// </summary>
    public static void SetLoadedValues( bool saveValue = true)
    {
        hasLoaded = true;
        isLoading = false;
        if (_saveData == null)
            _saveData = new SaveData();
        Debug.LogError("[SaveManager] SendValues!!! Please; Opened: "+ _saveData.TimesOpened);
        _saveData.TimesOpened++;
            if (saveValue)
                    SaveAll();
    }

    static void LoadCheck()
    {
        if (hasLoaded && _saveData == null)
        {

        }
    }
    #endregion

    #region UserName&Password
        #endregion


    #region Achievements
    #endregion

    #region CampaignStuff
    /// <summary>
    /// Returns a deep copy, so edits by the caller reach the save only through SaveCampaign. Before
    /// loading it returns a default record.
    /// </summary>
    public static CampaignDatabaseData LoadCampaignData()
    {
        LoadCheck();
        if (_saveData != null) {
            return DeepCopy(_saveData.campaignDatabaseData);
        }
        Debug.LogError ("Saving while loading not complete");
        return new CampaignDatabaseData ();
    }

    /// <summary>
    /// Stores a copy, so later changes to the caller's object do not alter the save, and writes it
    /// immediately.
    /// </summary>
    public static void SaveCampaign(CampaignDatabaseData data)
    {
        LoadCheck();
        if (_saveData != null)
        {
            _saveData.campaignDatabaseData = DeepCopy(data);

            SaveAll();
        }
        else
        {

            Debug.LogError("Saving while loading not complete");
        }
    }
    #endregion


    #region UserDetails
    /// <summary>
    /// Same pattern as LoadCampaignData: a deep copy when loaded, otherwise a new empty
    /// AchievementData.
    /// </summary>
    public static AchievementData LoadAchievementData()
    {
        LoadCheck();

        if (_saveData != null)
        {
            return DeepCopy(_saveData._achievementData);
        }
        Debug.LogError("Loading not complete AchievementData");
        return new AchievementData();

    }

    /// <summary>
    /// Copies into memory only; nothing reaches disk until some later SaveAll.
    /// </summary>
    public static void SavePlayerDetails(PlayerDetails data)
    {
        if (_saveData != null)
        {
            _saveData.playerDetails = DeepCopy(data);
        }
        else
        {

            Debug.LogError("Saving while loading not complete");
        }

    }

    /// <summary>
    /// Like the other player-detail setters, this changes memory only.
    /// </summary>
    public static void SaveUserName(string userName)
    {
        if (_saveData != null)
        {
            _saveData.playerDetails.UserName = userName;
        }
        else
        {

            Debug.LogError("Saving while loading not complete");
        }

    }

    /// <summary>
    /// Returns null before loading, so callers must handle null.
    /// </summary>
    public static string GetUserName()
    {
        if (_saveData != null)
        {
            return _saveData.playerDetails.UserName;
        }
        else
        {

            Debug.LogError("Loading while loading not complete");
            return null;
        }

    }

    public static void SaveDisplayName(string displayName)
    {
        if (_saveData != null)
        {
            _saveData.playerDetails.DisplayName = displayName;
        }
        else
        {

            Debug.LogError("Saving while loading not complete");
        }
    }
    public static string GetDisplayName()
    {
        if (_saveData != null)
        {
            return _saveData.playerDetails.DisplayName;
        }
        else
        {

            Debug.LogError("Loading while loading not complete");
            return null;
        }

    }

    public static void SavePassword(string password)
    {
        if (_saveData != null)
        {
            _saveData.playerDetails.OnlinePassword = password;
        }
        else
        {

            Debug.LogError("Saving while loading not complete");
        }

    }
    public static string GetPassword()
    {
        if (_saveData != null)
        {
            return _saveData.playerDetails.OnlinePassword;
        }
        else
        {

            Debug.LogError("Loading while loading not complete");
            return null;
        }

    }


    public static void SaveEloScore(int eloScore)
    {
        if (_saveData != null)
        {
            _saveData.playerDetails.EloScore = eloScore;
        }
        else
        {

            Debug.LogError("Saving while loading not complete");
        }

    }
    /// <summary>
    /// Returns -1 as a not-loaded value, which is distinct from a real score of 0.
    /// </summary>
    public static int GetEloScore()
    {
        if (_saveData != null)
        {
            return _saveData.playerDetails.EloScore;
        }
        else
        {

            Debug.LogError("Loading while loading not complete");
            return -1;
        }

    }

    public static void SaveCredits(int credits)
    {
        if (_saveData != null)
        {
            _saveData.playerDetails.Credits = credits;
        }
        else
        {

            Debug.LogError("Saving while loading not complete");
        }

    }
    /// <summary>
    /// Returns -1 when not loaded, the same as GetEloScore.
    /// </summary>
    public static int GetCredits()
    {
        if (_saveData != null)
        {
            return _saveData.playerDetails.Credits;
        }
        else
        {

            Debug.LogError("Loading while loading not complete");
            return -1;
        }

    }


    /// <summary>
    /// Before loading, this returns default(DateTime), in year 1.
    /// </summary>
    public static DateTime GetTimeStamp()
    {
        if (_saveData != null)
        {
            return _saveData.SaveDataTimeStamp;
        }
        else
        {

            Debug.LogError("Loading while loading not complete");
            return new DateTime();
        }
    }


    /// <summary>
    /// Stores the reference without copying, so later changes to the caller's dictionary show up in
    /// the saved data.
    /// </summary>
    public static void SaveVirtualsGoods(IDictionary<string, object> virtualGoodsList)
    {
        if (_saveData != null)
        {
            _saveData.playerDetails.virtualGoodsList = virtualGoodsList;
        }
        else
        {

            Debug.LogError("Saving while loading not complete");
        }

    }
    /// <summary>
    /// Returns the live dictionary, not a copy.
    /// </summary>
    public static IDictionary<string, object> GetVirtualsGoods()
    {
        if (_saveData != null)
        {
            return _saveData.playerDetails.virtualGoodsList;
        }
        else
        {

            Debug.LogError("Loading while loading not complete");
            return null;
        }

    }

    public static void savePlayerID(string id)
    {
        if (_saveData != null)
        {
            _saveData.playerDetails.PlayerID = id;
        }
        else
        {

            Debug.LogError("Saving while loading not complete");
        }
    }


    public static string GetPlayerID()
    {
        if (_saveData != null)
        {
            return _saveData.playerDetails.PlayerID;
        }
        else
        {

            Debug.LogError("Loading while loading not complete");
            return null;
        }
    }


    /// <summary>
    /// Copies and then writes to disk at once, unlike the player-detail setters.
    /// </summary>
    public static void SaveAchievementData(AchievementData data)
    {
        if (_saveData != null)
        {
            _saveData._achievementData = DeepCopy(data);
            SaveAll();
        }
        else
        {

            Debug.LogError("Saving while loading not complete");
        }
    }
    #endregion

    #region XBOXShit
    /// <summary>
    /// Deep copy when loaded, otherwise new empty prefs.
    /// </summary>
    public static XBOXPlayerPrefs LoadXBOXPlayerPrefs()
    {
        LoadCheck();
        if (_saveData != null)
        {
            return DeepCopy(_saveData._xBOXPlayerPrefs);
        }
        Debug.LogError("Loading not complete XBOXPlayerPrefs");
        return new XBOXPlayerPrefs();
    }

    /// <summary>
    /// Stores the caller's object itself, not a copy, then writes to disk.
    /// </summary>
    public static void SaveXBOXPlayerPrefs(XBOXPlayerPrefs data)
    {
        if (_saveData != null)
        {
            _saveData._xBOXPlayerPrefs = data;
            SaveAll();
        }
        else
        {

            Debug.LogError("Saving while loading not complete");
        }
    }


    #endregion





    //*** DEEP COPY AND CLONE
    public static T DeepCopy<T>(T item)
    {
        // Round-trips the value through binary serialization. T and every object reachable from it
        // must be [Serializable].
        BinaryFormatter formatter = new BinaryFormatter();
        MemoryStream stream = new MemoryStream();
        formatter.Serialize(stream, item);
        // Rewinding is needed because Deserialize reads from the current position, which is at the
        // end after Serialize.
        stream.Seek(0, SeekOrigin.Begin);
        T result = (T)formatter.Deserialize(stream);
        stream.Close();
        return result;
    }

    /// <summary>
    /// Reports only the hasLoaded flag.
    /// </summary>
    public static bool hasLoadedSaveFile()
    {
        return hasLoaded;
    }

}
    /// <summary>
    /// Root of everything written to disk. Changing the shape of these classes can make older files
    /// fail to deserialize, and LoadAll then starts from a new SaveData.
    /// </summary>
    [Serializable]
    public class SaveData
    {
        public int TimesOpened = 0;
        /// <summary>
        /// Holds default(DateTime) until the first SaveAll stamps it.
        /// </summary>
        public DateTime SaveDataTimeStamp;
        public AchievementData _achievementData = new AchievementData();
        public PlayerDetails playerDetails = new PlayerDetails();
        public CampaignDatabaseData campaignDatabaseData = new CampaignDatabaseData();
        public XBOXPlayerPrefs _xBOXPlayerPrefs = new XBOXPlayerPrefs();
}
    [Serializable]
    public class AchievementData
    {
        public int NrOfTriggeredTraps = 0;
        public int NrQuickRacesStarted = 0;
        public int NrDeathMatchesStarted = 0;
        public int NrCountdownsStarted = 0;
        public int NrLevelsStarted = 0;
        public List<int> PlayedLevelsIndexList = new List <int>();
    }

    [Serializable]
    public class PlayerDetails
    {
        public string DisplayName;
        public string UserName;
        public string OnlinePassword;
        public string PlayerID;
        public int EloScore;
        public int Credits = 0;
        public int Level = 0;
        public IDictionary<string, object> virtualGoodsList = new Dictionary<string, object>();
    }
    [Serializable]
    public class CampaignDatabaseData
    {
        /// <summary>
        /// PlayerInfo has no initializer, so it is null in a newly created record.
        /// </summary>
        public CupInfo CurrentCup = new CupInfo { currentCup = -1 };
        public CampaignContestant PlayerInfo;
        public List<CupInfo> CupInfos = new List<CupInfo>();
        public List<BotInfo> BotInfos = new List<BotInfo>();
        public List<LevelInfo> LevelInfos = new List<LevelInfo>();

    public void CopyOverValuesFrom() {
    }
    }

    [Serializable]
    public class XBOXPlayerPrefs
    {

        /// <summary>
        /// Typed key–value stores kept inside the save file, one dictionary per value type.
        /// </summary>
        public Dictionary<string, string> m_StringsDict = new Dictionary<string, string>();
        public Dictionary<string, int> m_IntsDict = new Dictionary<string, int>();
        public Dictionary<string, float> m_FloatsDict = new Dictionary<string, float>();

    }


    //EXTRAS

    public static class ExtensionMethods
    {
        /// <summary>
        /// Same serialization round trip as DeepCopy, as an extension method. The using block
        /// disposes the stream.
        /// </summary>
        public static T DeepClone<T>(this T a)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, a);
                // Without resetting the position, Deserialize would start at the end of the
                // stream.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
