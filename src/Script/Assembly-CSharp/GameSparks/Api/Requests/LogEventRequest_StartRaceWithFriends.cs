/*
 * Builds requests that log the "StartRaceWithFriends" event with a string ChallengeID attribute,
 * as a plain event or within a challenge. The constructors fix the request type and event key. The
 * setters add fields to the shared request and return this, and BuildResponse wraps the reply in
 * the matching response class.
 */
using System.Linq.Expressions;
using GameSparks.Core;
namespace GameSparks.Api.Requests{
	public class LogEventRequest_StartRaceWithFriends : GSTypedRequest<LogEventRequest_StartRaceWithFriends, GameSparks.Api.Responses.LogEventResponse>
	{
		public LogEventRequest_StartRaceWithFriends() : base("LogEventRequest")
		{
			request.AddString("eventKey", "StartRaceWithFriends");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogEventResponse(response);
		}
		
		public LogEventRequest_StartRaceWithFriends Set_ChallengeID( string value )
		{
			request.AddString("ChallengeID", value);
			return this;
		}
	}

	public class LogChallengeEventRequest_StartRaceWithFriends : GSTypedRequest<LogChallengeEventRequest_StartRaceWithFriends, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_StartRaceWithFriends() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "StartRaceWithFriends");
		}
	
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse(response);
		}
		
		/// <summary>
		/// Id of the challenge for which an event will be logged
		/// </summary>
		public LogChallengeEventRequest_StartRaceWithFriends SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		/// <summary>
		/// The challenge variant carries two ids under different keys. challengeInstanceId is the
		/// challenge the event is logged against, and ChallengeID is an ordinary event attribute;
		/// each is set on its own.
		/// </summary>
		public LogChallengeEventRequest_StartRaceWithFriends Set_ChallengeID( string value )
		{
			request.AddString("ChallengeID", value);
			return this;
		}
	}
	
}
