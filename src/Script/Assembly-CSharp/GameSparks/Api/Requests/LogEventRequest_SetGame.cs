/*
 * Builds requests that log the "SetGame" event, either as a plain event or tied to a challenge.
 * Each constructor names the request type and fixes the event key. The caller chains setters on
 * the result, and BuildResponse wraps the server's reply in the matching plain or challenge
 * response type.
 */
using System.Linq.Expressions;
using GameSparks.Core;
namespace GameSparks.Api.Requests{
	public class LogEventRequest_SetGame : GSTypedRequest<LogEventRequest_SetGame, GameSparks.Api.Responses.LogEventResponse>
	{
		public LogEventRequest_SetGame() : base("LogEventRequest")
		{
			request.AddString("eventKey", "SetGame");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogEventResponse(response);
		}
	}

	public class LogChallengeEventRequest_SetGame : GSTypedRequest<LogChallengeEventRequest_SetGame, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_SetGame() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "SetGame");
		}
	
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse(response);
		}
		
		/// <summary>
		/// Id of the challenge for which an event will be logged
		/// </summary>
		public LogChallengeEventRequest_SetGame SetChallengeInstanceId( string challengeInstanceId )
		{
			// The challenge variant sends the instance id as its own string field next to the
			// event key, and returns this so more setters can be chained.
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
	}
	
}
