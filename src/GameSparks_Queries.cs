/*
 * Builds typed GameSparks requests for custom server events, one class per event key, in two
 * forms. The plain form is sent as "LogEventRequest", and the challenge form is sent as
 * "LogChallengeEventRequest" and can also name a challenge instance. Each constructor passes the
 * request type to the GSTypedRequest base, then writes a fixed "eventKey" into the inherited
 * request data, so the key is set before any setter runs. Each setter adds one named attribute and
 * returns the same instance, so callers can chain them before sending. Each class overrides
 * BuildResponse to wrap the reply in the response type named as its base's second type argument.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
	//CHALLENGE
	public class LogChallengeEventRequest_InviteFriends : GSTypedRequest<LogChallengeEventRequest_InviteFriends, LogChallengeEventResponse>
	{
		/// <summary>
		/// The string passed to the base picks the challenge request type, and the eventKey written
		/// next picks the server event. The two strings together decide which handler receives the
		/// data.
		/// </summary>
		public LogChallengeEventRequest_InviteFriends() : base("LogChallengeEventRequest")
		{
			// The eventKey is written here rather than by a setter, so every instance carries
			// "InviteFriends" and callers have no method to change it.
			request.AddString("eventKey", "InviteFriends");
		}

		/// <summary>
		/// Writes the instance under "challengeInstanceId", a key separate from the "ChallengeID"
		/// attribute set below. In this file only the challenge classes declare this method; the
		/// plain forms send no instance id.
		/// </summary>
		public LogChallengeEventRequest_InviteFriends SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// Wraps the raw reply in a LogChallengeEventResponse so callbacks get the typed reply
		/// promised by the base's second type argument. A plain class would return LogEventResponse
		/// instead.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
		
		/// <summary>
		/// The key is the literal "Friend", and the method name has no effect on what is sent. A
		/// chain such as SetChallengeInstanceId(id).Set_Friend(f).Set_ChallengerName(n) yields one
		/// request holding eventKey, challengeInstanceId, Friend and ChallengerName.
		/// </summary>
		public LogChallengeEventRequest_InviteFriends Set_Friend( string value )
		{
			request.AddString("Friend", value);
			return this;
		}
		
		/// <summary>
		/// ChallengeID travels as ordinary event data next to challengeInstanceId, and nothing here
		/// checks that the two agree.
		/// </summary>
		public LogChallengeEventRequest_InviteFriends Set_ChallengeID( string value )
		{
			request.AddString("ChallengeID", value);
			return this;
		}
		
		public LogChallengeEventRequest_InviteFriends Set_ChallengerName( string value )
		{
			request.AddString("ChallengerName", value);
			return this;
		}
	}
	//EVENT
	public class LogEventRequest_KickPlayer : GSTypedRequest<LogEventRequest_KickPlayer, LogEventResponse>
	{
		/// <summary>
		/// Plain form of KickPlayer, sent as "LogEventRequest" with no challenge instance. It
		/// carries the same PlayerID and ChallengeID attributes as the challenge form further down.
		/// </summary>
		public LogEventRequest_KickPlayer() : base("LogEventRequest")
		{
			request.AddString("eventKey", "KickPlayer");
		}
		/// <summary>
		/// Returns LogEventResponse, matching this class's base type arguments. Returning the
		/// challenge response type here would not match what callers of the plain form expect.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData) response);
		}
		
		/// <summary>
		/// Keys here start with a capital letter ("PlayerID", "ChallengeID"). The PlayerIsReady
		/// classes use "playerID" and "challengeID", so the literals must be copied exactly when
		/// adding a similar setter.
		/// </summary>
		public LogEventRequest_KickPlayer Set_PlayerID( string value )
		{
			request.AddString("PlayerID", value);
			return this;
		}
		
		public LogEventRequest_KickPlayer Set_ChallengeID( string value )
		{
			request.AddString("ChallengeID", value);
			return this;
		}
	}
	//CHALLENGE
	public class LogChallengeEventRequest_KickPlayer : GSTypedRequest<LogChallengeEventRequest_KickPlayer, LogChallengeEventResponse>
	{
		/// <summary>
		/// Challenge form of KickPlayer, with the same eventKey and attribute keys as the plain
		/// form. It differs in request type, response type and the extra instance-id setter.
		/// </summary>
		public LogChallengeEventRequest_KickPlayer() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "KickPlayer");
		}

		/// <summary>
		/// Same shape as every other SetChallengeInstanceId in this file: one string under
		/// "challengeInstanceId", returning this for chaining.
		/// </summary>
		public LogChallengeEventRequest_KickPlayer SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
		
		/// <summary>
		/// PlayerID and ChallengeID are written only when their setters are called. A request built
		/// without them holds just the eventKey and any instance id.
		/// </summary>
		public LogChallengeEventRequest_KickPlayer Set_PlayerID( string value )
		{
			request.AddString("PlayerID", value);
			return this;
		}
		
		public LogChallengeEventRequest_KickPlayer Set_ChallengeID( string value )
		{
			request.AddString("ChallengeID", value);
			return this;
		}
	}
	//EVENT
	public class LogEventRequest_PlayerIsReady : GSTypedRequest<LogEventRequest_PlayerIsReady, LogEventResponse>
	{
		/// <summary>
		/// PlayerIsReady keys start in lower case ("isReady", "challengeID", "playerID"), unlike
		/// KickPlayer. The key strings, not the method names, are what the request carries.
		/// </summary>
		public LogEventRequest_PlayerIsReady() : base("LogEventRequest")
		{
			request.AddString("eventKey", "PlayerIsReady");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData) response);
		}
		
		/// <summary>
		/// isReady goes through AddNumber with a long, so it is sent as a number, not text. Calling
		/// Set_isReady(1) adds the number 1 under "isReady".
		/// </summary>
		public LogEventRequest_PlayerIsReady Set_isReady( long value )
		{
			request.AddNumber("isReady", value);
			return this;
		}
		
		/// <summary>
		/// challengeID is stored as plain event data under a lower-case key, independent of any
		/// challenge instance.
		/// </summary>
		public LogEventRequest_PlayerIsReady Set_challengeID( string value )
		{
			request.AddString("challengeID", value);
			return this;
		}
		
		public LogEventRequest_PlayerIsReady Set_playerID( string value )
		{
			request.AddString("playerID", value);
			return this;
		}
	}
	//CHALLENGE
	public class LogChallengeEventRequest_PlayerIsReady : GSTypedRequest<LogChallengeEventRequest_PlayerIsReady, LogChallengeEventResponse>
	{
		/// <summary>
		/// Challenge form of PlayerIsReady. It keeps the same three keys and types as the plain
		/// form, including the numeric isReady.
		/// </summary>
		public LogChallengeEventRequest_PlayerIsReady() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "PlayerIsReady");
		}

		public LogChallengeEventRequest_PlayerIsReady SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
		
		/// <summary>
		/// Numeric like its plain counterpart, so both forms send isReady with the same type.
		/// </summary>
		public LogChallengeEventRequest_PlayerIsReady Set_isReady( long value )
		{
			request.AddNumber("isReady", value);
			return this;
		}
		
		public LogChallengeEventRequest_PlayerIsReady Set_challengeID( string value )
		{
			request.AddString("challengeID", value);
			return this;
		}
		
		public LogChallengeEventRequest_PlayerIsReady Set_playerID( string value )
		{
			request.AddString("playerID", value);
			return this;
		}
	}
	//EVENT
	public class LogEventRequest_PriceMoney : GSTypedRequest<LogEventRequest_PriceMoney, LogEventResponse>
	{
		/// <summary>
		/// PriceMoney defines eight string setters, player1 through player8. The constructor adds
		/// only the eventKey, so any player slot left unset has no key in the request data.
		/// </summary>
		public LogEventRequest_PriceMoney() : base("LogEventRequest")
		{
			request.AddString("eventKey", "PriceMoney");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData) response);
		}
		
		/// <summary>
		/// Each slot is its own key, so filling three slots means calling Set_player1, Set_player2
		/// and Set_player3, giving keys player1, player2 and player3. Nothing ties the slots
		/// together or checks their order.
		/// </summary>
		public LogEventRequest_PriceMoney Set_player1( string value )
		{
			request.AddString("player1", value);
			return this;
		}
		
		public LogEventRequest_PriceMoney Set_player2( string value )
		{
			request.AddString("player2", value);
			return this;
		}
		
		public LogEventRequest_PriceMoney Set_player3( string value )
		{
			request.AddString("player3", value);
			return this;
		}
		
		public LogEventRequest_PriceMoney Set_player4( string value )
		{
			request.AddString("player4", value);
			return this;
		}
		
		public LogEventRequest_PriceMoney Set_player5( string value )
		{
			request.AddString("player5", value);
			return this;
		}
		
		public LogEventRequest_PriceMoney Set_player6( string value )
		{
			request.AddString("player6", value);
			return this;
		}
		
		public LogEventRequest_PriceMoney Set_player7( string value )
		{
			request.AddString("player7", value);
			return this;
		}
		
		public LogEventRequest_PriceMoney Set_player8( string value )
		{
			request.AddString("player8", value);
			return this;
		}
	}
	//CHALLENGE
	public class LogChallengeEventRequest_PriceMoney : GSTypedRequest<LogChallengeEventRequest_PriceMoney, LogChallengeEventResponse>
	{
		/// <summary>
		/// Challenge form of PriceMoney, with the same eight player slots plus the challenge
		/// instance id.
		/// </summary>
		public LogChallengeEventRequest_PriceMoney() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "PriceMoney");
		}

		public LogChallengeEventRequest_PriceMoney SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
		
		/// <summary>
		/// The slot setters are independent, so calling only Set_player1 and Set_player5 sends just
		/// those two keys.
		/// </summary>
		public LogChallengeEventRequest_PriceMoney Set_player1( string value )
		{
			request.AddString("player1", value);
			return this;
		}
		
		public LogChallengeEventRequest_PriceMoney Set_player2( string value )
		{
			request.AddString("player2", value);
			return this;
		}
		
		public LogChallengeEventRequest_PriceMoney Set_player3( string value )
		{
			request.AddString("player3", value);
			return this;
		}
		
		public LogChallengeEventRequest_PriceMoney Set_player4( string value )
		{
			request.AddString("player4", value);
			return this;
		}
		
		public LogChallengeEventRequest_PriceMoney Set_player5( string value )
		{
			request.AddString("player5", value);
			return this;
		}
		
		public LogChallengeEventRequest_PriceMoney Set_player6( string value )
		{
			request.AddString("player6", value);
			return this;
		}
		
		public LogChallengeEventRequest_PriceMoney Set_player7( string value )
		{
			request.AddString("player7", value);
			return this;
		}
		
		public LogChallengeEventRequest_PriceMoney Set_player8( string value )
		{
			request.AddString("player8", value);
			return this;
		}
	}
	//EVENT
	public class LogEventRequest_RemovePlayerByID : GSTypedRequest<LogEventRequest_RemovePlayerByID, LogEventResponse>
	{
		/// <summary>
		/// RemovePlayerByID pairs PlayerID with "MatchID", not the "ChallengeID" that KickPlayer
		/// uses, so the two events carry different second keys.
		/// </summary>
		public LogEventRequest_RemovePlayerByID() : base("LogEventRequest")
		{
			request.AddString("eventKey", "RemovePlayerByID");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData) response);
		}
		
		/// <summary>
		/// Uses the capitalised "PlayerID", matching KickPlayer rather than PlayerIsReady.
		/// </summary>
		public LogEventRequest_RemovePlayerByID Set_PlayerID( string value )
		{
			request.AddString("PlayerID", value);
			return this;
		}
		
		public LogEventRequest_RemovePlayerByID Set_MatchID( string value )
		{
			request.AddString("MatchID", value);
			return this;
		}
	}
	//CHALLENGE
	public class LogChallengeEventRequest_RemovePlayerByID : GSTypedRequest<LogChallengeEventRequest_RemovePlayerByID, LogChallengeEventResponse>
	{
		/// <summary>
		/// Challenge form of RemovePlayerByID, with the same PlayerID and MatchID keys.
		/// </summary>
		public LogChallengeEventRequest_RemovePlayerByID() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "RemovePlayerByID");
		}

		public LogChallengeEventRequest_RemovePlayerByID SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
		
		public LogChallengeEventRequest_RemovePlayerByID Set_PlayerID( string value )
		{
			request.AddString("PlayerID", value);
			return this;
		}
		
		public LogChallengeEventRequest_RemovePlayerByID Set_MatchID( string value )
		{
			request.AddString("MatchID", value);
			return this;
		}
	}
	//EVENT
	public class LogEventRequest_Reset_Currency : GSTypedRequest<LogEventRequest_Reset_Currency, LogEventResponse>
	{
		/// <summary>
		/// Reset_Currency declares no setters, so a sent instance holds only its eventKey.
		/// </summary>
		public LogEventRequest_Reset_Currency() : base("LogEventRequest")
		{
			request.AddString("eventKey", "Reset_Currency");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData) response);
		}
	}
	//CHALLENGE
	public class LogChallengeEventRequest_Reset_Currency : GSTypedRequest<LogChallengeEventRequest_Reset_Currency, LogChallengeEventResponse>
	{
		/// <summary>
		/// The challenge form of Reset_Currency can add only challengeInstanceId beside the
		/// eventKey.
		/// </summary>
		public LogChallengeEventRequest_Reset_Currency() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Reset_Currency");
		}

		public LogChallengeEventRequest_Reset_Currency SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
	}
	//EVENT
	public class LogEventRequest_ResetMatchID : GSTypedRequest<LogEventRequest_ResetMatchID, LogEventResponse>
	{
		/// <summary>
		/// ResetMatchID also has no attribute setters, so its request data is just the eventKey.
		/// </summary>
		public LogEventRequest_ResetMatchID() : base("LogEventRequest")
		{
			request.AddString("eventKey", "ResetMatchID");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData) response);
		}
	}
	//CHALLENGE
	public class LogChallengeEventRequest_ResetMatchID : GSTypedRequest<LogChallengeEventRequest_ResetMatchID, LogChallengeEventResponse>
	{
		/// <summary>
		/// Challenge form of ResetMatchID; an instance id is its only possible addition.
		/// </summary>
		public LogChallengeEventRequest_ResetMatchID() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "ResetMatchID");
		}

		public LogChallengeEventRequest_ResetMatchID SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
	}
	//EVENT
	public class LogEventRequest_Set_Bot : GSTypedRequest<LogEventRequest_Set_Bot, LogEventResponse>
	{
		/// <summary>
		/// Set_Bot mixes three numeric attributes (Bot, Score, Position) with one string attribute,
		/// Name. Each setter uses AddNumber or AddString to match its parameter type.
		/// </summary>
		public LogEventRequest_Set_Bot() : base("LogEventRequest")
		{
			request.AddString("eventKey", "Set_Bot");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData) response);
		}
		
		/// <summary>
		/// Shares the event's name but is an ordinary setter that writes the numeric "Bot" key; the
		/// eventKey is already fixed by the constructor.
		/// </summary>
		public LogEventRequest_Set_Bot Set_Bot( long value )
		{
			request.AddNumber("Bot", value);
			return this;
		}
		
		public LogEventRequest_Set_Bot Set_Score( long value )
		{
			request.AddNumber("Score", value);
			return this;
		}
		
		public LogEventRequest_Set_Bot Set_Position( long value )
		{
			request.AddNumber("Position", value);
			return this;
		}
		
		/// <summary>
		/// Name is the only text attribute of this event; it is added with AddString.
		/// </summary>
		public LogEventRequest_Set_Bot Set_Name( string value )
		{
			request.AddString("Name", value);
			return this;
		}
	}
	//CHALLENGE
	public class LogChallengeEventRequest_Set_Bot : GSTypedRequest<LogChallengeEventRequest_Set_Bot, LogChallengeEventResponse>
	{
		/// <summary>
		/// Challenge form of Set_Bot, with identical keys and value types.
		/// </summary>
		public LogChallengeEventRequest_Set_Bot() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Set_Bot");
		}

		public LogChallengeEventRequest_Set_Bot SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
		
		public LogChallengeEventRequest_Set_Bot Set_Bot( long value )
		{
			request.AddNumber("Bot", value);
			return this;
		}
		
		public LogChallengeEventRequest_Set_Bot Set_Score( long value )
		{
			request.AddNumber("Score", value);
			return this;
		}
		
		public LogChallengeEventRequest_Set_Bot Set_Position( long value )
		{
			request.AddNumber("Position", value);
			return this;
		}
		
		public LogChallengeEventRequest_Set_Bot Set_Name( string value )
		{
			request.AddString("Name", value);
			return this;
		}
	}
	//EVENT
	public class LogEventRequest_Set_Campaign : GSTypedRequest<LogEventRequest_Set_Campaign, LogEventResponse>
	{
		/// <summary>
		/// Set_Campaign carries a single string attribute, "Current_Cup".
		/// </summary>
		public LogEventRequest_Set_Campaign() : base("LogEventRequest")
		{
			request.AddString("eventKey", "Set_Campaign");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData) response);
		}
		
		public LogEventRequest_Set_Campaign Set_Current_Cup( string value )
		{
			request.AddString("Current_Cup", value);
			return this;
		}
	}
	//CHALLENGE
	public class LogChallengeEventRequest_Set_Campaign : GSTypedRequest<LogChallengeEventRequest_Set_Campaign, LogChallengeEventResponse>
	{
		/// <summary>
		/// Challenge form of Set_Campaign, with the same Current_Cup key.
		/// </summary>
		public LogChallengeEventRequest_Set_Campaign() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Set_Campaign");
		}

		public LogChallengeEventRequest_Set_Campaign SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
		
		public LogChallengeEventRequest_Set_Campaign Set_Current_Cup( string value )
		{
			request.AddString("Current_Cup", value);
			return this;
		}
	}
	//EVENT
	public class LogEventRequest_Set_Countdown_Elo_Score : GSTypedRequest<LogEventRequest_Set_Countdown_Elo_Score, LogEventResponse>
	{
		/// <summary>
		/// Sends one numeric attribute under the all-capitals key "SCORER".
		/// </summary>
		public LogEventRequest_Set_Countdown_Elo_Score() : base("LogEventRequest")
		{
			request.AddString("eventKey", "Set_Countdown_Elo_Score");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData) response);
		}
		
		/// <summary>
		/// For example, Set_SCORER(1200) adds the number 1200 under "SCORER" next to the eventKey.
		/// </summary>
		public LogEventRequest_Set_Countdown_Elo_Score Set_SCORER( long value )
		{
			request.AddNumber("SCORER", value);
			return this;
		}
	}
	//CHALLENGE
	public class LogChallengeEventRequest_Set_Countdown_Elo_Score : GSTypedRequest<LogChallengeEventRequest_Set_Countdown_Elo_Score, LogChallengeEventResponse>
	{
		/// <summary>
		/// Challenge form of Set_Countdown_Elo_Score, with the same single SCORER key.
		/// </summary>
		public LogChallengeEventRequest_Set_Countdown_Elo_Score() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Set_Countdown_Elo_Score");
		}

		public LogChallengeEventRequest_Set_Countdown_Elo_Score SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
		
		public LogChallengeEventRequest_Set_Countdown_Elo_Score Set_SCORER( long value )
		{
			request.AddNumber("SCORER", value);
			return this;
		}
	}
	//EVENT
	public class LogEventRequest_Set_Cup : GSTypedRequest<LogEventRequest_Set_Cup, LogEventResponse>
	{
		/// <summary>
		/// Set_Cup has four numeric attributes: Cup, IsLocked, CurrentLevel and HasWin. IsLocked
		/// and HasWin are sent as numbers through AddNumber, not as booleans.
		/// </summary>
		public LogEventRequest_Set_Cup() : base("LogEventRequest")
		{
			request.AddString("eventKey", "Set_Cup");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData) response);
		}
		
		public LogEventRequest_Set_Cup Set_Cup( long value )
		{
			request.AddNumber("Cup", value);
			return this;
		}
		
		/// <summary>
		/// Takes a long like the other Set_Cup setters, so whatever value the caller passes is sent
		/// unchanged as a number.
		/// </summary>
		public LogEventRequest_Set_Cup Set_IsLocked( long value )
		{
			request.AddNumber("IsLocked", value);
			return this;
		}
		
		public LogEventRequest_Set_Cup Set_CurrentLevel( long value )
		{
			request.AddNumber("CurrentLevel", value);
			return this;
		}
		
		public LogEventRequest_Set_Cup Set_HasWin( long value )
		{
			request.AddNumber("HasWin", value);
			return this;
		}
	}
	//CHALLENGE
	public class LogChallengeEventRequest_Set_Cup : GSTypedRequest<LogChallengeEventRequest_Set_Cup, LogChallengeEventResponse>
	{
		/// <summary>
		/// Challenge form of Set_Cup, with the same four numeric keys.
		/// </summary>
		public LogChallengeEventRequest_Set_Cup() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Set_Cup");
		}

		public LogChallengeEventRequest_Set_Cup SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
		
		public LogChallengeEventRequest_Set_Cup Set_Cup( long value )
		{
			request.AddNumber("Cup", value);
			return this;
		}
		
		public LogChallengeEventRequest_Set_Cup Set_IsLocked( long value )
		{
			request.AddNumber("IsLocked", value);
			return this;
		}
		
		public LogChallengeEventRequest_Set_Cup Set_CurrentLevel( long value )
		{
			request.AddNumber("CurrentLevel", value);
			return this;
		}
		
		public LogChallengeEventRequest_Set_Cup Set_HasWin( long value )
		{
			request.AddNumber("HasWin", value);
			return this;
		}
	}
	//EVENT
	public class LogEventRequest_Set_DeathRace_Elo_Score : GSTypedRequest<LogEventRequest_Set_DeathRace_Elo_Score, LogEventResponse>
	{
		/// <summary>
		/// Same shape as Set_Countdown_Elo_Score, a single numeric "SCORER". Only the eventKey
		/// differs, and that alone picks the server event.
		/// </summary>
		public LogEventRequest_Set_DeathRace_Elo_Score() : base("LogEventRequest")
		{
			request.AddString("eventKey", "Set_DeathRace_Elo_Score");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData) response);
		}
		
		public LogEventRequest_Set_DeathRace_Elo_Score Set_SCORER( long value )
		{
			request.AddNumber("SCORER", value);
			return this;
		}
	}
	//CHALLENGE
	public class LogChallengeEventRequest_Set_DeathRace_Elo_Score : GSTypedRequest<LogChallengeEventRequest_Set_DeathRace_Elo_Score, LogChallengeEventResponse>
	{
		/// <summary>
		/// Challenge form of Set_DeathRace_Elo_Score; only the eventKey sets it apart from the
		/// countdown challenge class.
		/// </summary>
		public LogChallengeEventRequest_Set_DeathRace_Elo_Score() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Set_DeathRace_Elo_Score");
		}

		public LogChallengeEventRequest_Set_DeathRace_Elo_Score SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
		
		public LogChallengeEventRequest_Set_DeathRace_Elo_Score Set_SCORER( long value )
		{
			request.AddNumber("SCORER", value);
			return this;
		}
	}
	//EVENT
	public class LogEventRequest_Set_DevMode : GSTypedRequest<LogEventRequest_Set_DevMode, LogEventResponse>
	{
		/// <summary>
		/// Set_DevMode carries one numeric attribute, DevModeOn.
		/// </summary>
		public LogEventRequest_Set_DevMode() : base("LogEventRequest")
		{
			request.AddString("eventKey", "Set_DevMode");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData) response);
		}
		
		/// <summary>
		/// DevModeOn goes through AddNumber, so it is sent as a number rather than a boolean.
		/// </summary>
		public LogEventRequest_Set_DevMode Set_DevModeOn( long value )
		{
			request.AddNumber("DevModeOn", value);
			return this;
		}
	}
	//CHALLENGE
	public class LogChallengeEventRequest_Set_DevMode : GSTypedRequest<LogChallengeEventRequest_Set_DevMode, LogChallengeEventResponse>
	{
		/// <summary>
		/// Challenge form of Set_DevMode, with the same single numeric key.
		/// </summary>
		public LogChallengeEventRequest_Set_DevMode() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Set_DevMode");
		}

		public LogChallengeEventRequest_Set_DevMode SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
		
		public LogChallengeEventRequest_Set_DevMode Set_DevModeOn( long value )
		{
			request.AddNumber("DevModeOn", value);
			return this;
		}
	}
	//EVENT
	public class LogEventRequest_Set_Hanger_Item : GSTypedRequest<LogEventRequest_Set_Hanger_Item, LogEventResponse>
	{
		/// <summary>
		/// Set_Hanger_Item declares no setters, so the plain form sends only its eventKey.
		/// </summary>
		public LogEventRequest_Set_Hanger_Item() : base("LogEventRequest")
		{
			request.AddString("eventKey", "Set_Hanger_Item");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData) response);
		}
	}
	//CHALLENGE
	public class LogChallengeEventRequest_Set_Hanger_Item : GSTypedRequest<LogChallengeEventRequest_Set_Hanger_Item, LogChallengeEventResponse>
	{
		/// <summary>
		/// The challenge form of Set_Hanger_Item adds nothing beyond the optional instance id.
		/// </summary>
		public LogChallengeEventRequest_Set_Hanger_Item() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Set_Hanger_Item");
		}

		public LogChallengeEventRequest_Set_Hanger_Item SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
	}
	//EVENT
	public class LogEventRequest_Set_Personnal_Record : GSTypedRequest<LogEventRequest_Set_Personnal_Record, LogEventResponse>
	{
		/// <summary>
		/// Set_Personnal_Record sends Level and RaceType as strings and Value as a number. The keys
		/// keep the exact spelling and case shown.
		/// </summary>
		public LogEventRequest_Set_Personnal_Record() : base("LogEventRequest")
		{
			request.AddString("eventKey", "Set_Personnal_Record");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData) response);
		}
		
		public LogEventRequest_Set_Personnal_Record Set_Level( string value )
		{
			request.AddString("Level", value);
			return this;
		}
		
		/// <summary>
		/// Value is the only numeric attribute of this event, so it uses AddNumber while the other
		/// two use AddString.
		/// </summary>
		public LogEventRequest_Set_Personnal_Record Set_Value( long value )
		{
			request.AddNumber("Value", value);
			return this;
		}
		
		public LogEventRequest_Set_Personnal_Record Set_RaceType( string value )
		{
			request.AddString("RaceType", value);
			return this;
		}
	}
	//CHALLENGE
	public class LogChallengeEventRequest_Set_Personnal_Record : GSTypedRequest<LogChallengeEventRequest_Set_Personnal_Record, LogChallengeEventResponse>
	{
		/// <summary>
		/// Challenge form of Set_Personnal_Record, with the same three keys and types.
		/// </summary>
		public LogChallengeEventRequest_Set_Personnal_Record() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Set_Personnal_Record");
		}

		public LogChallengeEventRequest_Set_Personnal_Record SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
		
		public LogChallengeEventRequest_Set_Personnal_Record Set_Level( string value )
		{
			request.AddString("Level", value);
			return this;
		}
		
		public LogChallengeEventRequest_Set_Personnal_Record Set_Value( long value )
		{
			request.AddNumber("Value", value);
			return this;
		}
		
		public LogChallengeEventRequest_Set_Personnal_Record Set_RaceType( string value )
		{
			request.AddString("RaceType", value);
			return this;
		}
	}
	//EVENT
	public class LogEventRequest_Set_Player : GSTypedRequest<LogEventRequest_Set_Player, LogEventResponse>
	{
		/// <summary>
		/// Set_Player uses the same Name, Position and Score keys and types as Set_Bot but has no
		/// Bot key. The eventKey keeps the two events apart.
		/// </summary>
		public LogEventRequest_Set_Player() : base("LogEventRequest")
		{
			request.AddString("eventKey", "Set_Player");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData) response);
		}
		
		public LogEventRequest_Set_Player Set_Name( string value )
		{
			request.AddString("Name", value);
			return this;
		}
		
		/// <summary>
		/// Position and Score are numeric here, as in Set_Bot.
		/// </summary>
		public LogEventRequest_Set_Player Set_Position( long value )
		{
			request.AddNumber("Position", value);
			return this;
		}
		
		public LogEventRequest_Set_Player Set_Score( long value )
		{
			request.AddNumber("Score", value);
			return this;
		}
	}
	//CHALLENGE
	public class LogChallengeEventRequest_Set_Player : GSTypedRequest<LogChallengeEventRequest_Set_Player, LogChallengeEventResponse>
	{
		/// <summary>
		/// Challenge form of Set_Player, with identical keys.
		/// </summary>
		public LogChallengeEventRequest_Set_Player() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Set_Player");
		}

		public LogChallengeEventRequest_Set_Player SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
		
		public LogChallengeEventRequest_Set_Player Set_Name( string value )
		{
			request.AddString("Name", value);
			return this;
		}
		
		public LogChallengeEventRequest_Set_Player Set_Position( long value )
		{
			request.AddNumber("Position", value);
			return this;
		}
		
		public LogChallengeEventRequest_Set_Player Set_Score( long value )
		{
			request.AddNumber("Score", value);
			return this;
		}
	}
	//EVENT
	public class LogEventRequest_Set_ShipConfig : GSTypedRequest<LogEventRequest_Set_ShipConfig, LogEventResponse>
	{
		/// <summary>
		/// Set_ShipConfig is the only event here that sends a nested object instead of scalar
		/// values.
		/// </summary>
		public LogEventRequest_Set_ShipConfig() : base("LogEventRequest")
		{
			request.AddString("eventKey", "Set_ShipConfig");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData) response);
		}
		
		/// <summary>
		/// AddObject puts the whole GSData under "Config", so its fields arrive nested inside that
		/// key rather than as top-level attributes of the event.
		/// </summary>
		public LogEventRequest_Set_ShipConfig Set_Config( GSData value )
		{
			request.AddObject("Config", value);
			return this;
		}
	}
	//CHALLENGE
	public class LogChallengeEventRequest_Set_ShipConfig : GSTypedRequest<LogChallengeEventRequest_Set_ShipConfig, LogChallengeEventResponse>
	{
		/// <summary>
		/// Challenge form of Set_ShipConfig, with the same nested Config attribute.
		/// </summary>
		public LogChallengeEventRequest_Set_ShipConfig() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Set_ShipConfig");
		}

		public LogChallengeEventRequest_Set_ShipConfig SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData) response);
		}
		
		/// <summary>
		/// Like the plain form, this stores the caller's GSData under "Config" in the request data.
		/// </summary>
		public LogChallengeEventRequest_Set_ShipConfig Set_Config( GSData value )
		{
			request.AddObject("Config", value);
			return this;
		}
	}
}
