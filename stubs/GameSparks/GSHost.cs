// The GameSparks stand-in's own host API (not part of the GameSparks SDK), for the example and the tests: requests sent and
// their answers, messages and real-time packets delivered. Cleared on StandIn.Host.WorldReset.
//   Sent                         every request sent: its type ("LogEventRequest", "AuthenticationRequest", ...) and data
//   Answer(key, data, errors)    the answer to requests of type `key`, or to Log(Challenge)EventRequests of event key `key`
//                                (event key first); errors go under "error". None registered: an empty, error-free answer,
//                                but an AuthenticationRequest is refused (error DETAILS "UNRECOGNISED"), as for an unknown account.
//   SetAvailable / SetAuthenticated   GS.Available (true at start) and GS.Authenticated (false at start)
//   Deliver(message)             hands a message to its type's Listener
//   SentPackets, RTConnected     real-time packets sent through GameSparksRTUnity.SendData; Connect()/Disconnect() state
//   RTConfiguration              the FindMatchResponse (host, port, accessToken) given to GameSparksRTUnity.Configure
//   DeliverPacket(opCode, data), RTReady(bool), RTPlayerConnected(peerId), RTPlayerDisconnected(peerId), SetPeerId(peerId)
//                                call the handlers the game gave to GameSparksRTUnity.Configure / set its PeerId
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.RT;
using StandIn;

namespace GameSparks.Core
{
    public static class GSHost
    {
        public static readonly List<(string Type, GSData Data)> Sent = new List<(string Type, GSData Data)>();
        public static readonly List<(int OpCode, GameSparksRT.DeliveryIntent Intent, RTData Data, int[] TargetPlayers)> SentPackets =
            new List<(int OpCode, GameSparksRT.DeliveryIntent Intent, RTData Data, int[] TargetPlayers)>();
        private static readonly Dictionary<string, GSData> answers = new Dictionary<string, GSData>();

        static GSHost()
        {
            Host.WorldReset += Reset;
        }

        public static bool RTConnected { get; internal set; }

        public static FindMatchResponse RTConfiguration { get; internal set; }

        public static void Answer(string requestTypeOrEventKey, GSData data, GSData errors = null)
        {
            Dictionary<string, object> answer = new Dictionary<string, object>(data == null ? new Dictionary<string, object>() : data.BaseData);
            if (errors != null)
            {
                answer["error"] = errors;
            }
            answers[requestTypeOrEventKey] = new GSData(answer);
        }

        public static void SetAvailable(bool available)
        {
            GS.Available = available;
        }

        public static void SetAuthenticated(bool authenticated)
        {
            GS.Authenticated = authenticated;
        }

        public static void Deliver(GSMessage message)
        {
            message.Notify();
        }

        public static void DeliverPacket(int opCode, RTData data)
        {
            GameSparksRTUnity.Instance.Receive(new RTPacket(opCode, data));
        }

        public static void RTReady(bool ready)
        {
            GameSparksRTUnity.Instance.Ready(ready);
        }

        public static void RTPlayerConnected(int peerId)
        {
            GameSparksRTUnity.Instance.PlayerConnected(peerId);
        }

        public static void RTPlayerDisconnected(int peerId)
        {
            GameSparksRTUnity.Instance.PlayerDisconnected(peerId);
        }

        public static void SetPeerId(int? peerId)
        {
            GameSparksRTUnity.Instance.PeerId = peerId;
        }

        internal static GSObject Receive(string requestType, GSRequestData request)
        {
            Sent.Add((requestType, request));
            GSData answer;
            string eventKey = request.GetString("eventKey");
            if ((eventKey == null || !answers.TryGetValue(eventKey, out answer)) && !answers.TryGetValue(requestType, out answer))
            {
                if (requestType == "AuthenticationRequest")
                {
                    return new GSObject(new Dictionary<string, object> { { "error", new GSData(new Dictionary<string, object> { { "DETAILS", "UNRECOGNISED" } }) } });
                }
                return new GSObject();
            }
            return new GSObject(new Dictionary<string, object>(answer.BaseData));
        }

        private static void Reset()
        {
            Sent.Clear();
            SentPackets.Clear();
            answers.Clear();
            GS.Available = true;
            GS.Authenticated = false;
            RTConnected = false;
            RTConfiguration = null;
        }
    }
}
