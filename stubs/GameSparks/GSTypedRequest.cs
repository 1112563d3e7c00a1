// Stand-in for GameSparks.Core GSTypedRequest<,>, GSTypedResponse and GSMessage (GameSparks SDK): a request sent is recorded by GSHost and answered at once through its callback.
using System;

namespace GameSparks.Core
{
    public abstract class GSTypedRequest<RequestType, ResponseType>
        where RequestType : GSTypedRequest<RequestType, ResponseType>
        where ResponseType : GSTypedResponse
    {
        protected GSRequestData request;
        private readonly string requestType;
        private bool durable;

        public GSTypedRequest(string requestType)
        {
            this.requestType = requestType;
            request = new GSRequestData();
        }

        public RequestType SetScriptData(GSData scriptData)
        {
            request.AddObject("scriptData", scriptData);
            return (RequestType)this;
        }

        /// <summary>
        /// The flag is stored but changes nothing here, while in the GameSparks SDK a durable
        /// request is queued and resent once the connection returns.
        /// </summary>
        public RequestType SetDurable(bool durable)
        {
            this.durable = durable;
            return (RequestType)this;
        }

        protected abstract GSTypedResponse BuildResponse(GSObject response);

        /// <summary>
        /// The answer comes back synchronously from GSHost before Send returns, while the SDK sends
        /// over the network and calls back later.
        /// </summary>
        public void Send(Action<ResponseType> callback)
        {
            ResponseType response = (ResponseType)BuildResponse(GSHost.Receive(requestType, request));
            if (callback != null)
            {
                callback(response);
            }
        }
    }

    public class GSTypedResponse
    {
        protected GSData response;

        public GSTypedResponse(GSData response)
        {
            this.response = response ?? new GSData();
        }

        public GSData BaseData
        {
            get { return response; }
        }

        public bool HasErrors
        {
            get { return response.ContainsKey("error"); }
        }

        public GSData Errors
        {
            get { return response.GetGSData("error"); }
        }

        // An answer without script data reads as empty script data.
        public GSData ScriptData
        {
            get { return response.GetGSData("scriptData") ?? new GSData(); }
        }

        public string JSONString
        {
            get { return response.JSON; }
        }
    }

    public class GSMessage : GSTypedResponse
    {
        public GSMessage(GSData data)
            : base(data)
        {
        }

        public string Summary
        {
            get { return response.GetString("summary"); }
        }

        // Hands the message to its type's static Listener (see GSHost.Deliver).
        internal virtual void Notify()
        {
        }
    }
}
