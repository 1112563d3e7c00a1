/*
 * Builds requests that log the "Set_Single_Elo_Score" event with two attributes: a numeric SCORER
 * and a string COUNTRY. Each can be sent as a plain event or inside a challenge. Each constructor
 * fixes the request type and event key. The setters write into the shared request object and
 * return this, so calls chain, and BuildResponse wraps the reply in the matching response class.
 */
using System.Linq.Expressions;
using GameSparks.Core;
namespace GameSparks.Api.Requests{
	public class LogEventRequest_Set_Single_Elo_Score : GSTypedRequest<LogEventRequest_Set_Single_Elo_Score, GameSparks.Api.Responses.LogEventResponse>
	{
		public LogEventRequest_Set_Single_Elo_Score() : base("LogEventRequest")
		{
			request.AddString("eventKey", "Set_Single_Elo_Score");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogEventResponse(response);
		}
		
		public LogEventRequest_Set_Single_Elo_Score Set_SCORER( long value )
		{
			// SCORER is added as a number. The leaderboard entry classes in this document read
			// back an attribute of the same name as a nullable number.
			request.AddNumber("SCORER", value);
			return this;
		}
		public LogEventRequest_Set_Single_Elo_Score Set_COUNTRY( string value )
		{
			// COUNTRY is passed through as a string, with no check on its form here.
			request.AddString("COUNTRY", value);
			return this;
		}
	}

	public class LogChallengeEventRequest_Set_Single_Elo_Score : GSTypedRequest<LogChallengeEventRequest_Set_Single_Elo_Score, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_Set_Single_Elo_Score() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Set_Single_Elo_Score");
		}
	
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse(response);
		}
		
		/// <summary>
		/// Id of the challenge for which an event will be logged
		/// </summary>
		public LogChallengeEventRequest_Set_Single_Elo_Score SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		public LogChallengeEventRequest_Set_Single_Elo_Score Set_SCORER( long value )
		{
			request.AddNumber("SCORER", value);
			return this;
		}
		public LogChallengeEventRequest_Set_Single_Elo_Score Set_COUNTRY( string value )
		{
			request.AddString("COUNTRY", value);
			return this;
		}
	}
	
}
