/*
 * Builds requests that log the "Unlock_Item" event with a string Code attribute, as a plain event
 * or tied to a challenge instance. Each constructor fixes the request type and event key. Set_Code
 * adds the attribute to the shared request and returns this for chaining, and BuildResponse wraps
 * the reply in the matching response type.
 */
using System.Linq.Expressions;
using GameSparks.Core;
namespace GameSparks.Api.Requests{
	public class LogEventRequest_Unlock_Item : GSTypedRequest<LogEventRequest_Unlock_Item, GameSparks.Api.Responses.LogEventResponse>
	{
		public LogEventRequest_Unlock_Item() : base("LogEventRequest")
		{
			request.AddString("eventKey", "Unlock_Item");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogEventResponse(response);
		}
		
		public LogEventRequest_Unlock_Item Set_Code( string value )
		{
			// The Code value is whatever the caller passes, with no check on it here.
			request.AddString("Code", value);
			return this;
		}
	}

	public class LogChallengeEventRequest_Unlock_Item : GSTypedRequest<LogChallengeEventRequest_Unlock_Item, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_Unlock_Item() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Unlock_Item");
		}
	
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse(response);
		}
		
		/// <summary>
		/// Id of the challenge for which an event will be logged
		/// </summary>
		public LogChallengeEventRequest_Unlock_Item SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		public LogChallengeEventRequest_Unlock_Item Set_Code( string value )
		{
			request.AddString("Code", value);
			return this;
		}
	}
	
}
