/*
 * Builds requests that log the "Set_World_Record" event with three string attributes, Level, Value
 * and RaceType, either as a plain event or tied to a challenge instance. The constructor fixes the
 * request type and event key. The setters add attributes to the shared request and return this for
 * chaining, and BuildResponse wraps the reply in the plain or challenge event response.
 */
using System.Linq.Expressions;
using GameSparks.Core;
namespace GameSparks.Api.Requests{
	public class LogEventRequest_Set_World_Record : GSTypedRequest<LogEventRequest_Set_World_Record, GameSparks.Api.Responses.LogEventResponse>
	{
		public LogEventRequest_Set_World_Record() : base("LogEventRequest")
		{
			request.AddString("eventKey", "Set_World_Record");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogEventResponse(response);
		}
		
		public LogEventRequest_Set_World_Record Set_Level( string value )
		{
			request.AddString("Level", value);
			return this;
		}
		public LogEventRequest_Set_World_Record Set_Value( string value )
		{
			// Value is sent as a string, not a number, so a numeric record must be formatted by
			// the caller before it is passed in.
			request.AddString("Value", value);
			return this;
		}
		public LogEventRequest_Set_World_Record Set_RaceType( string value )
		{
			request.AddString("RaceType", value);
			return this;
		}
	}

	public class LogChallengeEventRequest_Set_World_Record : GSTypedRequest<LogChallengeEventRequest_Set_World_Record, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_Set_World_Record() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Set_World_Record");
		}
	
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse(response);
		}
		
		/// <summary>
		/// Id of the challenge for which an event will be logged
		/// </summary>
		public LogChallengeEventRequest_Set_World_Record SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		/// <summary>
		/// The challenge class repeats the same three setters under the same attribute names, so a
		/// renamed attribute must be changed in both classes to keep the two forms of the event in
		/// step.
		/// </summary>
		public LogChallengeEventRequest_Set_World_Record Set_Level( string value )
		{
			request.AddString("Level", value);
			return this;
		}
		public LogChallengeEventRequest_Set_World_Record Set_Value( string value )
		{
			request.AddString("Value", value);
			return this;
		}
		public LogChallengeEventRequest_Set_World_Record Set_RaceType( string value )
		{
			request.AddString("RaceType", value);
			return this;
		}
	}
	
}
