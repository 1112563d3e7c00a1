/*
 * Builds requests that log the "SpawningStarted" event with a numeric SpawnID, as a plain event or
 * inside a challenge. Each constructor sets the request type and event key before any setter runs,
 * so the key is present whatever else is added. BuildResponse then maps the reply to the plain or
 * challenge response type.
 */
using System.Linq.Expressions;
using GameSparks.Core;
namespace GameSparks.Api.Requests{
	public class LogEventRequest_SpawningStarted : GSTypedRequest<LogEventRequest_SpawningStarted, GameSparks.Api.Responses.LogEventResponse>
	{
		public LogEventRequest_SpawningStarted() : base("LogEventRequest")
		{
			request.AddString("eventKey", "SpawningStarted");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogEventResponse(response);
		}
		
		public LogEventRequest_SpawningStarted Set_SpawnID( long value )
		{
			// SpawnID goes in through AddNumber as a long, so it reaches the event as a number
			// rather than as text.
			request.AddNumber("SpawnID", value);
			return this;
		}
	}

	public class LogChallengeEventRequest_SpawningStarted : GSTypedRequest<LogChallengeEventRequest_SpawningStarted, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_SpawningStarted() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "SpawningStarted");
		}
	
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse(response);
		}
		
		/// <summary>
		/// Id of the challenge for which an event will be logged
		/// </summary>
		public LogChallengeEventRequest_SpawningStarted SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		public LogChallengeEventRequest_SpawningStarted Set_SpawnID( long value )
		{
			request.AddNumber("SpawnID", value);
			return this;
		}
	}
	
}
