// Stand-in for the GameSparks.Api.Messages the game listens to (GameSparks SDK): each type's static Listener is called when
// the host delivers a message of that type (GSHost.Deliver); listeners are cleared on StandIn.Host.WorldReset.
using System;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
    public class _PlayerDetail : GSTypedResponse
    {
        public _PlayerDetail(GSData data)
            : base(data)
        {
        }

        public string Id
        {
            get { return response.GetString("id"); }
        }
    }

    public class _Challenge : GSTypedResponse
    {
        public _Challenge(GSData data)
            : base(data)
        {
        }

        public GSEnumerable<_PlayerDetail> Accepted
        {
            get { return new GSEnumerable<_PlayerDetail>(response.GetObjectList("accepted"), (data) => new _PlayerDetail(data)); }
        }

        public string ChallengeId
        {
            get { return response.GetString("challengeId"); }
        }

        public _PlayerDetail Challenger
        {
            get { return new _PlayerDetail(response.GetGSData("challenger")); }
        }
    }

    public class ChallengeExpiredMessage : GSMessage
    {
        public static Action<ChallengeExpiredMessage> Listener;

        static ChallengeExpiredMessage()
        {
            StandIn.Host.WorldReset += () => Listener = null;
        }

        public ChallengeExpiredMessage(GSData data)
            : base(data)
        {
        }

        public _Challenge Challenge
        {
            get { return new _Challenge(response.GetGSData("challenge")); }
        }

        internal override void Notify()
        {
            if (Listener != null)
            {
                Listener(this);
            }
        }
    }

    public class ChallengeJoinedMessage : GSMessage
    {
        public static Action<ChallengeJoinedMessage> Listener;

        static ChallengeJoinedMessage()
        {
            StandIn.Host.WorldReset += () => Listener = null;
        }

        public ChallengeJoinedMessage(GSData data)
            : base(data)
        {
        }

        public _Challenge Challenge
        {
            get { return new _Challenge(response.GetGSData("challenge")); }
        }

        public string Who
        {
            get { return response.GetString("who"); }
        }

        internal override void Notify()
        {
            if (Listener != null)
            {
                Listener(this);
            }
        }
    }

    public class ChallengeWithdrawnMessage : GSMessage
    {
        public static Action<ChallengeWithdrawnMessage> Listener;

        static ChallengeWithdrawnMessage()
        {
            StandIn.Host.WorldReset += () => Listener = null;
        }

        public ChallengeWithdrawnMessage(GSData data)
            : base(data)
        {
        }

        public _Challenge Challenge
        {
            get { return new _Challenge(response.GetGSData("challenge")); }
        }

        internal override void Notify()
        {
            if (Listener != null)
            {
                Listener(this);
            }
        }
    }

    public class MatchFoundMessage : GSMessage
    {
        public static Action<MatchFoundMessage> Listener;

        static MatchFoundMessage()
        {
            StandIn.Host.WorldReset += () => Listener = null;
        }

        public MatchFoundMessage(GSData data)
            : base(data)
        {
        }

        public class _Participant : GSTypedResponse
        {
            public _Participant(GSData data)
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

            public int? PeerId
            {
                get { return response.GetInt("peerId"); }
            }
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

        public GSEnumerable<_Participant> Participants
        {
            get { return new GSEnumerable<_Participant>(response.GetObjectList("participants"), (data) => new _Participant(data)); }
        }

        internal override void Notify()
        {
            if (Listener != null)
            {
                Listener(this);
            }
        }
    }

    public class MatchNotFoundMessage : GSMessage
    {
        public static Action<MatchNotFoundMessage> Listener;

        static MatchNotFoundMessage()
        {
            StandIn.Host.WorldReset += () => Listener = null;
        }

        public MatchNotFoundMessage(GSData data)
            : base(data)
        {
        }

        internal override void Notify()
        {
            if (Listener != null)
            {
                Listener(this);
            }
        }
    }

    public class MatchUpdatedMessage : GSMessage
    {
        public static Action<MatchUpdatedMessage> Listener;

        static MatchUpdatedMessage()
        {
            StandIn.Host.WorldReset += () => Listener = null;
        }

        public MatchUpdatedMessage(GSData data)
            : base(data)
        {
        }

        internal override void Notify()
        {
            if (Listener != null)
            {
                Listener(this);
            }
        }
    }

    public class ScriptMessage : GSMessage
    {
        public static Action<ScriptMessage> Listener;

        static ScriptMessage()
        {
            StandIn.Host.WorldReset += () => Listener = null;
        }

        public ScriptMessage(GSData data)
            : base(data)
        {
        }

        public GSData Data
        {
            get { return response.GetGSData("data") ?? new GSData(); }
        }

        public string ExtCode
        {
            get { return response.GetString("extCode"); }
        }

        internal override void Notify()
        {
            if (Listener != null)
            {
                Listener(this);
            }
        }
    }
}
