/*
 * Builds requests that log the "SetTimeStamp" event, as a plain event or tied to a challenge, and
 * each can carry a "Date" attribute. The constructor fixes the request type and event key.
 * Set_Date adds the attribute as a nested GSData object rather than as a string or number.
 * BuildResponse turns the reply into the matching typed response.
 */
using System.Linq.Expressions;
using GameSparks.Core;
namespace GameSparks.Api.Requests{
	public class LogEventRequest_SetTimeStamp : GSTypedRequest<LogEventRequest_SetTimeStamp, GameSparks.Api.Responses.LogEventResponse>
	{
		public LogEventRequest_SetTimeStamp() : base("LogEventRequest")
		{
			request.AddString("eventKey", "SetTimeStamp");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogEventResponse(response);
		}
		
		public LogEventRequest_SetTimeStamp Set_Date( GSData value )
		{
			// "Date" is added with AddObject, so the event gets the fields the caller put into the
			// GSData rather than one scalar value.
			request.AddObject("Date", value);
			return this;
		}
	}

	public class LogChallengeEventRequest_SetTimeStamp : GSTypedRequest<LogChallengeEventRequest_SetTimeStamp, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_SetTimeStamp() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "SetTimeStamp");
		}
	
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse(response);
		}
		
		/// <summary>
		/// Id of the challenge for which an event will be logged
		/// </summary>
		public LogChallengeEventRequest_SetTimeStamp SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		public LogChallengeEventRequest_SetTimeStamp Set_Date( GSData value )
		{
			request.AddObject("Date", value);
			return this;
		}
	}
	
}
