// Stand-in for the GameSparks.Api.Responses classes the game reads (GameSparks SDK): each property reads the answer's data
// under the GameSparks field name ("displayName", "userId", "currency1", "data", ...); an object missing from the answer reads as empty.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class AccountDetailsResponse : GSTypedResponse
    {
        public AccountDetailsResponse(GSData data)
            : base(data)
        {
        }

        public class _Location : GSTypedResponse
        {
            public _Location(GSData data)
                : base(data)
            {
            }

            public string Country
            {
                get { return response.GetString("country"); }
            }
        }

        /// <summary>
        /// Only Currency1 and Currency6 are read here, while the SDK class also has Currency2 to
        /// Currency5.
        /// </summary>
        public long? Currency1
        {
            get { return response.GetNumber("currency1"); }
        }

        public long? Currency6
        {
            get { return response.GetNumber("currency6"); }
        }

        public string DisplayName
        {
            get { return response.GetString("displayName"); }
        }

        public _Location Location
        {
            get { return new _Location(response.GetGSData("location")); }
        }

        public GSData VirtualGoods
        {
            get { return response.GetGSData("virtualGoods") ?? new GSData(); }
        }
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        public AuthenticationResponse(GSData data)
            : base(data)
        {
        }

        public string DisplayName
        {
            get { return response.GetString("displayName"); }
        }

        public bool? NewPlayer
        {
            get { return response.GetBoolean("newPlayer"); }
        }

        public string UserId
        {
            get { return response.GetString("userId"); }
        }
    }

    public class RegistrationResponse : GSTypedResponse
    {
        public RegistrationResponse(GSData data)
            : base(data)
        {
        }

        public string DisplayName
        {
            get { return response.GetString("displayName"); }
        }

        public string UserId
        {
            get { return response.GetString("userId"); }
        }
    }

    public class LeaderboardDataResponse : GSTypedResponse
    {
        public LeaderboardDataResponse(GSData data)
            : base(data)
        {
        }

        public class _LeaderboardData : GSTypedResponse
        {
            public _LeaderboardData(GSData data)
                : base(data)
            {
            }

            public string Country
            {
                get { return response.GetString("country"); }
            }

            public long? Rank
            {
                get { return response.GetNumber("rank"); }
            }

            public string UserId
            {
                get { return response.GetString("userId"); }
            }

            public string UserName
            {
                get { return response.GetString("userName"); }
            }

            public long? GetNumberValue(string name)
            {
                return response.GetNumber(name);
            }

            public string GetStringValue(string name)
            {
                return response.GetString(name);
            }
        }

        public GSEnumerable<_LeaderboardData> Data
        {
            get { return new GSEnumerable<_LeaderboardData>(response.GetObjectList("data"), (data) => new _LeaderboardData(data)); }
        }
    }

    public class AroundMeLeaderboardResponse : GSTypedResponse
    {
        public AroundMeLeaderboardResponse(GSData data)
            : base(data)
        {
        }

        public class _LeaderboardData : LeaderboardDataResponse._LeaderboardData
        {
            public _LeaderboardData(GSData data)
                : base(data)
            {
            }
        }

        public GSEnumerable<_LeaderboardData> Data
        {
            get { return new GSEnumerable<_LeaderboardData>(response.GetObjectList("data"), (data) => new _LeaderboardData(data)); }
        }
    }

    public class ListGameFriendsResponse : GSTypedResponse
    {
        public ListGameFriendsResponse(GSData data)
            : base(data)
        {
        }

        public class _Player : GSTypedResponse
        {
            public _Player(GSData data)
                : base(data)
            {
            }

            public string DisplayName
            {
                get { return response.GetString("displayName"); }
            }

            public string Id
            {
                get { return response.GetString("id"); }
            }

            public bool? Online
            {
                get { return response.GetBoolean("online"); }
            }
        }

        public GSEnumerable<_Player> Friends
        {
            get { return new GSEnumerable<_Player>(response.GetObjectList("friends"), (data) => new _Player(data)); }
        }
    }

    public class MatchDetailsResponse : GSTypedResponse
    {
        public MatchDetailsResponse(GSData data)
            : base(data)
        {
        }

        public string AccessToken
        {
            get { return response.GetString("accessToken"); }
        }

        public string Host
        {
            get { return response.GetString("host"); }
        }

        public string MatchId
        {
            get { return response.GetString("matchId"); }
        }

        public long? Port
        {
            get { return response.GetNumber("port"); }
        }
    }

    public class CreateChallengeResponse : GSTypedResponse
    {
        public CreateChallengeResponse(GSData data)
            : base(data)
        {
        }

        public string ChallengeInstanceId
        {
            get { return response.GetString("challengeInstanceId"); }
        }
    }

    public class JoinChallengeResponse : GSTypedResponse
    {
        public JoinChallengeResponse(GSData data)
            : base(data)
        {
        }

        public bool? Joined
        {
            get { return response.GetBoolean("joined"); }
        }
    }

    public class WithdrawChallengeResponse : GSTypedResponse
    {
        public WithdrawChallengeResponse(GSData data)
            : base(data)
        {
        }

        public string ChallengeInstanceId
        {
            get { return response.GetString("challengeInstanceId"); }
        }
    }

    // Given to GameSparksRTUnity.Configure with "host", "port" and "accessToken".
    public class FindMatchResponse : GSTypedResponse
    {
        /// <summary>
        /// The class has only this constructor here, without the SDK's AccessToken, Host, Port and
        /// MatchId properties, so those fields are read through BaseData.
        /// </summary>
        public FindMatchResponse(GSData data)
            : base(data)
        {
        }
    }

    public class LogEventResponse : GSTypedResponse
    {
        public LogEventResponse(GSData data)
            : base(data)
        {
        }
    }

    public class LogChallengeEventResponse : GSTypedResponse
    {
        public LogChallengeEventResponse(GSData data)
            : base(data)
        {
        }
    }

    public class ChangeUserDetailsResponse : GSTypedResponse
    {
        public ChangeUserDetailsResponse(GSData data)
            : base(data)
        {
        }
    }

    public class BuyVirtualGoodResponse : GSTypedResponse
    {
        public BuyVirtualGoodResponse(GSData data)
            : base(data)
        {
        }
    }

    public class MatchmakingResponse : GSTypedResponse
    {
        public MatchmakingResponse(GSData data)
            : base(data)
        {
        }
    }
}
