using UnityEngine;
using System;
using System.Text;
using Steamworks;

//! Control the Steam API for platform specific control inside Unity
[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    private static SteamManager s_instance;

    /// <summary>
    /// This is static, so it outlives any single manager in the session. It is set only after a
    /// successful SteamAPI.Init.
    /// </summary>
    private static bool s_EverInialized = false;

    private bool m_bInitialized = false;
    /// <summary>
    /// Holding the delegate in a field stops it being garbage-collected while Steam's native side
    /// still calls it.
    /// </summary>
    private SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;
    private string _hexEncodedSessionTicket = string.Empty;
    private byte[] _ticket;
    private uint _pcbTicket;
    private HAuthTicket _authTicket;

    private bool _authenticationTokenSet = false;

    private CGameID m_GameID;

    // Callback's gets fired when Steam responds to the GetAuthSessionTicket.
    protected Callback<GetAuthSessionTicketResponse_t> m_GetAuthSessionTicketResponse;
    /// <summary>
    /// These Callback objects must stay referenced for their registrations to keep working.
    /// </summary>
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    public static SteamManager Instance
    {
        get { return s_instance; }
    }

    public static bool Initialized
    {
        get
        {
            // Throws NullReferenceException when no manager exists, because Instance is read
            // without a check.
            return Instance.m_bInitialized;
        }
    }

    /// <summary>
    /// Every severity is logged as a warning.
    /// </summary>
    static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
    {
        Debug.LogWarning(pchDebugText);
    }




    private void Awake()
    {
        // A duplicate destroys its whole GameObject before touching Steam, so only one manager
        // ever initialises the API.
        if (s_instance != null)
        {
            Destroy(this.gameObject);
            return;

        }
        s_instance = this;

        // This can only be reached after an earlier manager initialised and was destroyed, because
        // live duplicates return above.
        if (s_EverInialized)
        {
            throw new System.Exception("Tried to Initialize the SteamAPI twice in one session!");
        }

        // The manager must survive scene loads, since its OnDestroy is where the API shuts down.
        DontDestroyOnLoad(gameObject);


        // These checks only log. Startup continues even when they fail.
        if (!Packsize.Test())
        {
            Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
        }

        if (!DllCheck.Test())
        {
            Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
        }

        try
        {            
            // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the 
            // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.
            
            // Once you get a Steam AppID assigned by Valve, you need to replace AppId_t.Invalid with it and
            // remove steam_appid.txt from the game depot. eg: "(AppId_t)480" or "new AppId_t(480)".
            // See the Valve documentation for more information: https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
            if (SteamAPI.RestartAppIfNecessary((AppId_t)621020))
            {
                // Steam relaunches the game itself, so this copy exits.
                Application.Quit();
                return;
            }
        }
        catch (DllNotFoundException e)
        {
            // We catch this exception here, as it will be the first occurence of it.
            Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);

            // Without the native library, no Steamworks call can work, so the game exits.
            Application.Quit();
            return;
        }

        // Initializes the Steamworks API.
        // If this returns false then this indicates one of the following conditions:
        // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
        // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline]steam_appid.txt[/code-inline] file.
        // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
        // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
        // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
        // Valve's documentation for this is located here:
        // https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
        m_bInitialized = SteamAPI.Init();
        // While this stays false, OnEnable's setup, Update's RunCallbacks and OnDestroy's Shutdown
        // are all skipped.
        if (!m_bInitialized)
        {
            Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);

            return;
        }

        Debug.Log("[Steamworks.NET] SteamAPI_Init() successfull.Player: " + SteamFriends.GetPersonaName());

        // Set only after success, so a failed Init never blocks a later attempt.
        s_EverInialized = true;

        // Awake runs before OnEnable, so the ticket and stats are requested before the handlers
        // are registered. Results are delivered only through RunCallbacks in Update, so they still
        // reach the handlers.
        SetupAfterLogIn();
    }

    // This should only ever get called on first load and after an Assembly reload, You should never Disable the Steamworks Manager yourself.
    private void OnEnable()
    {
        // Statics are cleared by an assembly reload, so the instance is restored here.
        if (s_instance == null)
        {
            s_instance = this;
        }

        if (!m_bInitialized)
        {
            return;
        }

        // Set up our callback to receive warning messages from Steam.
        // You must launch with "-debug_steamapi" in the launch args to receive warnings.
        if (m_SteamAPIWarningMessageHook == null)
        {
            m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
            SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
        }

        m_GameID = new CGameID(SteamUtils.GetAppID());
        Debug.Log("[SteamManager|OnEnable] GameID: " + m_GameID);

        m_GetAuthSessionTicketResponse = Callback<GetAuthSessionTicketResponse_t>.Create(OnGetAuthSessionTicketResponse);
        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

    }

    // OnApplicationQuit gets called too early to shutdown the SteamAPI.
    // Because the SteamManager should be persistent and never disabled or destroyed we can shutdown the SteamAPI here.
    // Thus it is not recommended to perform any Steamworks work in other OnDestroy functions as the order of execution can not be garenteed upon Shutdown. Prefer OnDisable().
    private void OnDestroy()
    {
        // A destroyed duplicate must neither clear the live instance nor shut down the API.
        if (s_instance != this)
        {
            return;
        }

        s_instance = null;

        if (!m_bInitialized)
        {
            return;
        }

        SteamAPI.Shutdown();
    }


    private void Update()
    {
        if (!m_bInitialized)
        {
            return;
        }



        // Run Steam client callbacks
        SteamAPI.RunCallbacks();

        // F8 resets all of this user's stats and achievements for the game.
        if (Input.GetKeyDown(KeyCode.F8))
        {
            ClearAchievements();
        }
    }
    void SetupAfterLogIn()
    {
        SetupSessionTicket();
        bool requestState = SteamUserStats.RequestCurrentStats();
        Debug.Log("[SteamManager|SetupAfterLogin] RequestCurrentStats: " + requestState);
    }

    void SetupSessionTicket()
    {
        // The buffer holds up to 1024 bytes. _pcbTicket receives the ticket's actual length.
        _ticket = new byte[1024];
        _authTicket = SteamUser.GetAuthSessionTicket(_ticket, 1024, out _pcbTicket);

        print("SteamUser.GetAuthSessionTicket(Ticket, 1024, out pcbTicket) - " + _authTicket + " -- " + _pcbTicket);
        // GetSessionTicket returns empty until the ticket response arrives and fills the hex
        // string.
        _authenticationTokenSet = false;
        _hexEncodedSessionTicket = string.Empty;
    }

    void OnGetAuthSessionTicketResponse(GetAuthSessionTicketResponse_t pCallback)
    {
        Debug.Log("[" + GetAuthSessionTicketResponse_t.k_iCallback + " - GetAuthSessionTicketResponse] - " + pCallback.m_hAuthTicket + " -- " + pCallback.m_eResult);
        _hexEncodedSessionTicket = "";
        // Each byte becomes two upper-case hex digits, so 0x0A gives "0A", and the string length
        // is twice _pcbTicket.
        for (int i = 0; i < _pcbTicket; i++)
        {
            _hexEncodedSessionTicket += string.Format("{0:X2}", _ticket[i]);
        }
        _authenticationTokenSet = true;
        Debug.Log("[SteamManager|GetAuthString] AuthString length: " + _hexEncodedSessionTicket.Length);
    }

    //! Callback when Steam has sent the current stats
    void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        Debug.Log("[SteamManager|OnUserStatsReceived] " + pCallback.m_nGameID);
        if (!Initialized)
            return;

        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("Received stats and achievements from Steam\n");
            }
            else
            {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //! Callback when Steam has stored the stats
    void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("StoreStats - success");
            }
            else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
            {
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                Debug.Log("StoreStats - some failed to validate");
                // Fake up a callback here so that we re-load the values.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                // The fake callback sends a stats reload through the same path as a real OK
                // result.
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID;
                OnUserStatsReceived(callback);
            }
            else
            {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //! Callback when Steam has stored an achievement
    void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (0 == pCallback.m_nMaxProgress)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }

    //! Does the user have a steam session ticket? Return its HEX! format
    public string GetSessionTicket()
    {
        // Empty until OnGetAuthSessionTicketResponse has run for the current ticket.
        if (_authenticationTokenSet)
        {
            return _hexEncodedSessionTicket;
        }
        else
        {
            return string.Empty;
        }
    }

    //! Unlock the achievement with the given name
    public void UnlockAchievement(string achievementName)
    {
        // SetAchievement changes only the local state. StoreStats sends it to Steam.
        SteamUserStats.SetAchievement(achievementName);
        SteamUserStats.StoreStats();
    }

    //! Set the stat with the given name and store it
    public void SetStatAchievement(string achievementStatName, int value)
    {
        // GetStat overwrites the initial 5. The value read is only logged and is then replaced by
        // the caller's value.
        int VALUE = 5;
        bool dataAvailable = SteamUserStats.GetStat(achievementStatName, out VALUE);
        Debug.Log("[StaemManager|SetStatAchievement] name: " + achievementStatName + " found: " + dataAvailable + " value: " + VALUE.ToString());

        VALUE = value;
        bool dataSet = SteamUserStats.SetStat(achievementStatName, VALUE);
        Debug.Log("[StaemManager|SetStatAchievement] name: " + achievementStatName + " value: " + value.ToString() + " succes: " + dataSet);

        bool dataStored = SteamUserStats.StoreStats();
        Debug.Log("[StaemManager|SetStatAchievement] name: " + achievementStatName + " Stored: " + dataStored);
    }

    //! Clear all stats and achievements.
    public void ClearAchievements()
    {
        Debug.LogError("[SteamManager|ClearAchievement: ");
        // Passing true resets achievements as well as stats.
        SteamUserStats.ResetAllStats(true);
    }

    public ulong getPlayerID()
    {
        return SteamUser.GetSteamID().m_SteamID;
    }

    public string GetPlayerName()
    {
        return SteamFriends.GetPersonaName();
    }
}
