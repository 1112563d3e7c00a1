// Stand-in for the GameSparks.Api.Requests classes the game sends (GameSparks SDK): each setter puts its value in the request
// data under the GameSparks field name; Send (GSTypedRequest) records it and answers with the response type below.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
        public AccountDetailsRequest()
            : base("AccountDetailsRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new AccountDetailsResponse(response);
        }
    }

    public class AroundMeLeaderboardRequest : GSTypedRequest<AroundMeLeaderboardRequest, AroundMeLeaderboardResponse>
    {
        public AroundMeLeaderboardRequest()
            : base("AroundMeLeaderboardRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new AroundMeLeaderboardResponse(response);
        }

        public AroundMeLeaderboardRequest SetEntryCount(long value)
        {
            request.AddNumber("entryCount", value);
            return this;
        }

        public AroundMeLeaderboardRequest SetLeaderboardShortCode(string value)
        {
            request.AddString("leaderboardShortCode", value);
            return this;
        }
    }

    public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest()
            : base("AuthenticationRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new AuthenticationResponse(response);
        }

        public AuthenticationRequest SetPassword(string value)
        {
            request.AddString("password", value);
            return this;
        }

        public AuthenticationRequest SetUserName(string value)
        {
            request.AddString("userName", value);
            return this;
        }
    }

    public class BuyVirtualGoodsRequest : GSTypedRequest<BuyVirtualGoodsRequest, BuyVirtualGoodResponse>
    {
        public BuyVirtualGoodsRequest()
            : base("BuyVirtualGoodsRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new BuyVirtualGoodResponse(response);
        }

        public BuyVirtualGoodsRequest SetCurrencyType(long value)
        {
            request.AddNumber("currencyType", value);
            return this;
        }

        public BuyVirtualGoodsRequest SetQuantity(long value)
        {
            request.AddNumber("quantity", value);
            return this;
        }

        public BuyVirtualGoodsRequest SetShortCode(string value)
        {
            request.AddString("shortCode", value);
            return this;
        }
    }

    public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
    {
        public ChangeUserDetailsRequest()
            : base("ChangeUserDetailsRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new ChangeUserDetailsResponse(response);
        }

        public ChangeUserDetailsRequest SetDisplayName(string value)
        {
            request.AddString("displayName", value);
            return this;
        }

        public ChangeUserDetailsRequest SetNewPassword(string value)
        {
            request.AddString("newPassword", value);
            return this;
        }

        public ChangeUserDetailsRequest SetOldPassword(string value)
        {
            request.AddString("oldPassword", value);
            return this;
        }

        public ChangeUserDetailsRequest SetUserName(string value)
        {
            request.AddString("userName", value);
            return this;
        }
    }

    public class CreateChallengeRequest : GSTypedRequest<CreateChallengeRequest, CreateChallengeResponse>
    {
        public CreateChallengeRequest()
            : base("CreateChallengeRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new CreateChallengeResponse(response);
        }

        public CreateChallengeRequest SetAccessType(string value)
        {
            request.AddString("accessType", value);
            return this;
        }

        public CreateChallengeRequest SetChallengeShortCode(string value)
        {
            request.AddString("challengeShortCode", value);
            return this;
        }

        public CreateChallengeRequest SetEndTime(DateTime value)
        {
            request.AddString("endTime", value.ToString("o"));
            return this;
        }

        public CreateChallengeRequest SetMaxPlayers(long value)
        {
            request.AddNumber("maxPlayers", value);
            return this;
        }
    }

    /// <summary>
    /// Unlike the GameSparks SDK, this request has no SetDeviceId, SetDeviceOS or other device
    /// setters, so the request goes out with no device fields.
    /// </summary>
    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        public DeviceAuthenticationRequest()
            : base("DeviceAuthenticationRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new AuthenticationResponse(response);
        }
    }

    public class JoinChallengeRequest : GSTypedRequest<JoinChallengeRequest, JoinChallengeResponse>
    {
        public JoinChallengeRequest()
            : base("JoinChallengeRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new JoinChallengeResponse(response);
        }

        public JoinChallengeRequest SetChallengeInstanceId(string value)
        {
            request.AddString("challengeInstanceId", value);
            return this;
        }
    }

    public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataRequest, LeaderboardDataResponse>
    {
        public LeaderboardDataRequest()
            : base("LeaderboardDataRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new LeaderboardDataResponse(response);
        }

        public LeaderboardDataRequest SetEntryCount(long value)
        {
            request.AddNumber("entryCount", value);
            return this;
        }

        public LeaderboardDataRequest SetLeaderboardShortCode(string value)
        {
            request.AddString("leaderboardShortCode", value);
            return this;
        }
    }

    public class ListGameFriendsRequest : GSTypedRequest<ListGameFriendsRequest, ListGameFriendsResponse>
    {
        public ListGameFriendsRequest()
            : base("ListGameFriendsRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new ListGameFriendsResponse(response);
        }
    }

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest()
            : base("LogEventRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new LogEventResponse(response);
        }

        public LogEventRequest SetEventKey(string value)
        {
            request.AddString("eventKey", value);
            return this;
        }

        public LogEventRequest SetEventAttribute(string name, string value)
        {
            request.AddString(name, value);
            return this;
        }

        public LogEventRequest SetEventAttribute(string name, long value)
        {
            request.AddNumber(name, value);
            return this;
        }

        public LogEventRequest SetEventAttribute(string name, List<string> value)
        {
            request.AddStringList(name, value);
            return this;
        }
    }

    public class MatchDetailsRequest : GSTypedRequest<MatchDetailsRequest, MatchDetailsResponse>
    {
        public MatchDetailsRequest()
            : base("MatchDetailsRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new MatchDetailsResponse(response);
        }

        public MatchDetailsRequest SetMatchId(string value)
        {
            request.AddString("matchId", value);
            return this;
        }

        public MatchDetailsRequest SetRealtimeEnabled(bool value)
        {
            request.AddBoolean("realtimeEnabled", value);
            return this;
        }
    }

    public class MatchmakingRequest : GSTypedRequest<MatchmakingRequest, MatchmakingResponse>
    {
        public MatchmakingRequest()
            : base("MatchmakingRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new MatchmakingResponse(response);
        }

        public MatchmakingRequest SetAction(string value)
        {
            request.AddString("action", value);
            return this;
        }

        public MatchmakingRequest SetMatchGroup(string value)
        {
            request.AddString("matchGroup", value);
            return this;
        }

        public MatchmakingRequest SetMatchShortCode(string value)
        {
            request.AddString("matchShortCode", value);
            return this;
        }
    }

    public class PSNConnectRequest : GSTypedRequest<PSNConnectRequest, AuthenticationResponse>
    {
        public PSNConnectRequest()
            : base("PSNConnectRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new AuthenticationResponse(response);
        }

        public PSNConnectRequest SetAuthorizationCode(string value)
        {
            request.AddString("authorizationCode", value);
            return this;
        }
    }

    public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
    {
        public RegistrationRequest()
            : base("RegistrationRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new RegistrationResponse(response);
        }

        public RegistrationRequest SetDisplayName(string value)
        {
            request.AddString("displayName", value);
            return this;
        }

        public RegistrationRequest SetPassword(string value)
        {
            request.AddString("password", value);
            return this;
        }

        public RegistrationRequest SetUserName(string value)
        {
            request.AddString("userName", value);
            return this;
        }
    }

    public class SteamConnectRequest : GSTypedRequest<SteamConnectRequest, AuthenticationResponse>
    {
        public SteamConnectRequest()
            : base("SteamConnectRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new AuthenticationResponse(response);
        }

        public SteamConnectRequest SetDoNotLinkToCurrentPlayer(bool value)
        {
            request.AddBoolean("doNotLinkToCurrentPlayer", value);
            return this;
        }

        public SteamConnectRequest SetSessionTicket(string value)
        {
            request.AddString("sessionTicket", value);
            return this;
        }

        public SteamConnectRequest SetSyncDisplayName(bool value)
        {
            request.AddBoolean("syncDisplayName", value);
            return this;
        }
    }

    public class WithdrawChallengeRequest : GSTypedRequest<WithdrawChallengeRequest, WithdrawChallengeResponse>
    {
        public WithdrawChallengeRequest()
            : base("WithdrawChallengeRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new WithdrawChallengeResponse(response);
        }

        public WithdrawChallengeRequest SetChallengeInstanceId(string value)
        {
            request.AddString("challengeInstanceId", value);
            return this;
        }
    }
}
