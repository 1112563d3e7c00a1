// Stand-in for Steamworks.NET's ids, results, Callback<T> and the *_t callback structs the game reads (no callback is ever dispatched).
namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public static explicit operator AppId_t(uint value)
        {
            return new AppId_t(value);
        }

        public override string ToString()
        {
            return m_AppId.ToString();
        }
    }

    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t nAppID)
        {
            m_GameID = nAppID.m_AppId;
        }

        public static explicit operator ulong(CGameID that)
        {
            return that.m_GameID;
        }

        public override string ToString()
        {
            return m_GameID.ToString();
        }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;
    }

    public struct HAuthTicket
    {
        public uint m_HAuthTicket;

        public override string ToString()
        {
            return m_HAuthTicket.ToString();
        }
    }

    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private readonly DispatchDelegate func;

        private Callback(DispatchDelegate func)
        {
            this.func = func;
        }

        /// <summary>
        /// Keeps the delegate but registers it nowhere, so it never runs, unlike Steamworks.NET,
        /// where Create registers it to be called from SteamAPI.RunCallbacks.
        /// </summary>
        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }
    }

    public struct GetAuthSessionTicketResponse_t
    {
        public const int k_iCallback = 163;
        public HAuthTicket m_hAuthTicket;
        public EResult m_eResult;
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }
}
