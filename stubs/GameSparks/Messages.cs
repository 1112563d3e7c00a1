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

    // what every message type shares: its static Listener, called when the host delivers one, cleared on a new world
    public abstract class GSListenedMessage<T> : GSMessage where T : GSListenedMessage<T>
    {
        public static Action<T> Listener;

        static GSListenedMessage()
        {
            StandIn.Host.WorldReset += () => Listener = null;
        }

        protected GSListenedMessage(GSData data)
            : base(data)
        {
        }

        internal override void Notify()
        {
            if (Listener != null)
            {
                Listener((T)this);
            }
        }
    }

    public class ChallengeExpiredMessage : GSListenedMessage<ChallengeExpiredMessage>
    {
        public ChallengeExpiredMessage(GSData data)
            : base(data)
        {
        }

        public _Challenge Challenge
        {
            get { return new _Challenge(response.GetGSData("challenge")); }
        }
    }

    public class ChallengeJoinedMessage : GSListenedMessage<ChallengeJoinedMessage>
    {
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
    }

    public class ChallengeWithdrawnMessage : GSListenedMessage<ChallengeWithdrawnMessage>
    {
        public ChallengeWithdrawnMessage(GSData data)
            : base(data)
        {
        }

        public _Challenge Challenge
        {
            get { return new _Challenge(response.GetGSData("challenge")); }
        }
    }

    public class MatchFoundMessage : GSListenedMessage<MatchFoundMessage>
    {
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
    }

    public class MatchNotFoundMessage : GSListenedMessage<MatchNotFoundMessage>
    {
        public MatchNotFoundMessage(GSData data)
            : base(data)
        {
        }
    }

    public class MatchUpdatedMessage : GSListenedMessage<MatchUpdatedMessage>
    {
        public MatchUpdatedMessage(GSData data)
            : base(data)
        {
        }
    }

    public class ScriptMessage : GSListenedMessage<ScriptMessage>
    {
        public ScriptMessage(GSData data)
            : base(data)
        {
        }

        /// <summary>
        /// A message without data reads as empty data here, while the SDK property gives null.
        /// </summary>
        public GSData Data
        {
            get { return response.GetGSData("data") ?? new GSData(); }
        }

        public string ExtCode
        {
            get { return response.GetString("extCode"); }
        }
    }
}
