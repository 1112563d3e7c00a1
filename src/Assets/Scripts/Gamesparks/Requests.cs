/*
 * Typed request builders, each of which sends one named custom event to the GameSparks backend,
 * either as a plain log event or as a challenge-scoped log event. Each constructor picks the base
 * request type and adds a fixed eventKey to the request data. The Set_ methods then add one named
 * attribute each and return the same instance, so calls can be chained before the request is sent.
 * When a reply arrives, BuildResponse wraps the raw response object in the matching typed response
 * class. Every event except InviteFriends comes in both a plain and a challenge form, and only the
 * challenge form can carry a challengeInstanceId.
 */
using GameSparks.Core;

namespace GameSparks.Api.Requests{

		/// <summary>
		/// Builds the plain ELOCalculation log event. Up to eight player slots and a prize value
		/// are sent as separate string attributes, and any slot whose setter is never called is
		/// simply absent from the request data.
		/// </summary>
		public class LogEventRequest_ELOCalculation : GSTypedRequest<LogEventRequest_ELOCalculation, GameSparks.Api.Responses.LogEventResponse>
		{
			/// <summary>
			/// Passing "LogEventRequest" to the base constructor chooses the kind of request. The
			/// eventKey added below names the custom event being logged. Because the constructor
			/// adds it, the key is present before any Set_ call, and every builder in this file
			/// does the same two steps.
			/// </summary>
			public LogEventRequest_ELOCalculation() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "ELOCalculation");
			}
			
			/// <summary>
			/// Receives the raw reply for this request. The cast to GSData matches the parameter
			/// type of the LogEventResponse constructor, so the reply is exposed as the response
			/// type named in the class's second generic argument.
			/// </summary>
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
			/// <summary>
			/// Adds the first player slot under the key "player1" and returns this instance. For
			/// example, new LogEventRequest_ELOCalculation().Set_player1(a).Set_player2(b) yields
			/// one request carrying eventKey, player1 and player2.
			/// </summary>
			public LogEventRequest_ELOCalculation Set_player1(string value)
			{
					request.AddString("player1", value);
					return this;
			}	
			public LogEventRequest_ELOCalculation Set_player2(string value)
			{
					request.AddString("player2", value);
					return this;
			}	
			/// <summary>
			/// Slots three to eight work the same way. Only the digit in the key tells one slot
			/// from another, and each setter writes a different key, so the order of the setter
			/// calls does not change which attributes are sent.
			/// </summary>
			public LogEventRequest_ELOCalculation Set_player3(string value)
			{
					request.AddString("player3", value);
					return this;
			}	
			public LogEventRequest_ELOCalculation Set_player4(string value)
			{
					request.AddString("player4", value);
					return this;
			}	
			public LogEventRequest_ELOCalculation Set_player5(string value)
			{
					request.AddString("player5", value);
					return this;
			}	
			public LogEventRequest_ELOCalculation Set_player6(string value)
			{
					request.AddString("player6", value);
					return this;
			}	
			public LogEventRequest_ELOCalculation Set_player7(string value)
			{
					request.AddString("player7", value);
					return this;
			}	
			public LogEventRequest_ELOCalculation Set_player8(string value)
			{
					request.AddString("player8", value);
					return this;
			}	
			/// <summary>
			/// The prize value goes through AddString, not AddNumber, so the caller must pass a
			/// numeric amount already formatted as text, for example "250" rather than 250.
			/// </summary>
			public LogEventRequest_ELOCalculation Set_pricemoney(string value)
			{
					request.AddString("pricemoney", value);
					return this;
			}	
	
	}

	/// <summary>
	/// Carries the same player and prize attributes as the plain ELOCalculation request. It is
	/// built on LogChallengeEventRequest, so the event is logged against a challenge and the reply
	/// is wrapped as a LogChallengeEventResponse.
	/// </summary>
	public class LogChallengeEventRequest_ELOCalculation : GSTypedRequest<LogChallengeEventRequest_ELOCalculation, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		/// <summary>
		/// The base type here is "LogChallengeEventRequest". The eventKey string is identical to
		/// the plain variant's, so only the request type distinguishes the two classes.
		/// </summary>
		public LogChallengeEventRequest_ELOCalculation() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "ELOCalculation");
		}
		
		/// <summary>
		/// Same wrapping step as the plain variant, but it produces LogChallengeEventResponse to
		/// match this class's second generic argument.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		/// <summary>
		/// Adds the challengeInstanceId attribute, which identifies the challenge the event belongs
		/// to. Only the challenge-scoped classes have this setter, and the constructor does not add
		/// the key, so it is sent only if this method is called.
		/// </summary>
		public LogChallengeEventRequest_ELOCalculation SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		/// <summary>
		/// The player and prize setters write the same keys as the plain variant, so a caller can
		/// switch between the two classes without renaming any attributes.
		/// </summary>
		public LogChallengeEventRequest_ELOCalculation Set_player1(string value)
			{
					request.AddString("player1", value);
					return this;
			}	
			public LogChallengeEventRequest_ELOCalculation Set_player2(string value)
			{
					request.AddString("player2", value);
					return this;
			}	
			public LogChallengeEventRequest_ELOCalculation Set_player3(string value)
			{
					request.AddString("player3", value);
					return this;
			}	
			public LogChallengeEventRequest_ELOCalculation Set_player4(string value)
			{
					request.AddString("player4", value);
					return this;
			}	
			public LogChallengeEventRequest_ELOCalculation Set_player5(string value)
			{
					request.AddString("player5", value);
					return this;
			}	
			public LogChallengeEventRequest_ELOCalculation Set_player6(string value)
			{
					request.AddString("player6", value);
					return this;
			}	
			public LogChallengeEventRequest_ELOCalculation Set_player7(string value)
			{
					request.AddString("player7", value);
					return this;
			}	
			public LogChallengeEventRequest_ELOCalculation Set_player8(string value)
			{
					request.AddString("player8", value);
					return this;
			}	
			public LogChallengeEventRequest_ELOCalculation Set_pricemoney(string value)
			{
					request.AddString("pricemoney", value);
					return this;
			}	
	
	}

		/// <summary>
		/// Plain FindMatch event with two string attributes, MatchType and PlatformType. The
		/// constructor adds neither one, so each is sent only if its setter is called.
		/// </summary>
		public class LogEventRequest_FindMatch : GSTypedRequest<LogEventRequest_FindMatch, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_FindMatch() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "FindMatch");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
			/// <summary>
			/// The value is stored as text under "MatchType". The key is case-sensitive as written
			/// here, so it differs from the lower-case keys used by the ELOCalculation setters.
			/// </summary>
			public LogEventRequest_FindMatch Set_MatchType(string value)
			{
					request.AddString("MatchType", value);
					return this;
			}	
			public LogEventRequest_FindMatch Set_PlatformType(string value)
			{
					request.AddString("PlatformType", value);
					return this;
			}	
	
	}

	/// <summary>
	/// Challenge-scoped FindMatch. It adds the optional challengeInstanceId and otherwise sends the
	/// same two attributes as the plain form.
	/// </summary>
	public class LogChallengeEventRequest_FindMatch : GSTypedRequest<LogChallengeEventRequest_FindMatch, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_FindMatch() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "FindMatch");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		/// <summary>
		/// As in every challenge builder here, this returns the same instance, so it can be chained
		/// with Set_MatchType and Set_PlatformType in any order.
		/// </summary>
		public LogChallengeEventRequest_FindMatch SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		public LogChallengeEventRequest_FindMatch Set_MatchType(string value)
			{
					request.AddString("MatchType", value);
					return this;
			}	
			public LogChallengeEventRequest_FindMatch Set_PlatformType(string value)
			{
					request.AddString("PlatformType", value);
					return this;
			}	
	
	}

		/// <summary>
		/// ForceStartRace sends ForceStart as a number and ChallengeID as a string. ChallengeID is
		/// an ordinary event attribute and is separate from the challengeInstanceId key used by
		/// challenge-scoped requests.
		/// </summary>
		public class LogEventRequest_ForceStartRace : GSTypedRequest<LogEventRequest_ForceStartRace, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_ForceStartRace() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "ForceStartRace");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
			/// <summary>
			/// AddNumber stores the long as a numeric attribute. Most other setters in this file
			/// send text through AddString.
			/// </summary>
			public LogEventRequest_ForceStartRace Set_ForceStart(long value)
			{
					request.AddNumber("ForceStart", value);
					return this;
			}	
			/// <summary>
			/// The challenge id supplied here travels as an ordinary string attribute, which is why
			/// this plain request can carry it without being a challenge request.
			/// </summary>
			public LogEventRequest_ForceStartRace Set_ChallengeID(string value)
			{
					request.AddString("ChallengeID", value);
					return this;
			}	
	
	}

	/// <summary>
	/// The challenge variant can carry both challengeInstanceId and ChallengeID. They are distinct
	/// keys, so setting one never fills in the other, and the caller sets each one separately if
	/// both are wanted.
	/// </summary>
	public class LogChallengeEventRequest_ForceStartRace : GSTypedRequest<LogChallengeEventRequest_ForceStartRace, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_ForceStartRace() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "ForceStartRace");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_ForceStartRace SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		/// <summary>
		/// Numeric like the plain variant's setter. Passing the same long to either class produces
		/// the same ForceStart attribute.
		/// </summary>
		public LogChallengeEventRequest_ForceStartRace Set_ForceStart(long value)
			{
					request.AddNumber("ForceStart", value);
					return this;
			}	
			public LogChallengeEventRequest_ForceStartRace Set_ChallengeID(string value)
			{
					request.AddString("ChallengeID", value);
					return this;
			}	
	
	}

		/// <summary>
		/// Plain GameFinished event with a single string attribute, GameID.
		/// </summary>
		public class LogEventRequest_GameFinished : GSTypedRequest<LogEventRequest_GameFinished, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_GameFinished() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "GameFinished");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
			public LogEventRequest_GameFinished Set_GameID(string value)
			{
					request.AddString("GameID", value);
					return this;
			}	
	
	}

	/// <summary>
	/// Challenge form of GameFinished: GameID plus the optional challengeInstanceId.
	/// </summary>
	public class LogChallengeEventRequest_GameFinished : GSTypedRequest<LogChallengeEventRequest_GameFinished, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GameFinished() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GameFinished");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_GameFinished SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		public LogChallengeEventRequest_GameFinished Set_GameID(string value)
			{
					request.AddString("GameID", value);
					return this;
			}	
	
	}

		/// <summary>
		/// GameStarted sends SpawnID and IP as strings and Port as a number. Each is independent,
		/// so any subset can be sent.
		/// </summary>
		public class LogEventRequest_GameStarted : GSTypedRequest<LogEventRequest_GameStarted, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_GameStarted() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "GameStarted");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
			/// <summary>
			/// SpawnID is sent as text here. The GetGameInfo builders send an attribute with the
			/// same name through AddNumber, so the two events do not share a value type for it.
			/// </summary>
			public LogEventRequest_GameStarted Set_SpawnID(string value)
			{
					request.AddString("SpawnID", value);
					return this;
			}	
			public LogEventRequest_GameStarted Set_IP(string value)
			{
					request.AddString("IP", value);
					return this;
			}	
			/// <summary>
			/// The port is numeric, unlike IP, which is sent as text. A caller holding an int port
			/// can pass it here because it widens implicitly to long.
			/// </summary>
			public LogEventRequest_GameStarted Set_Port(long value)
			{
					request.AddNumber("Port", value);
					return this;
			}	
	
	}

	/// <summary>
	/// Challenge form of GameStarted. It keeps the same value types as the plain form: string
	/// SpawnID, string IP and numeric Port.
	/// </summary>
	public class LogChallengeEventRequest_GameStarted : GSTypedRequest<LogChallengeEventRequest_GameStarted, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GameStarted() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GameStarted");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_GameStarted SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		public LogChallengeEventRequest_GameStarted Set_SpawnID(string value)
			{
					request.AddString("SpawnID", value);
					return this;
			}	
			public LogChallengeEventRequest_GameStarted Set_IP(string value)
			{
					request.AddString("IP", value);
					return this;
			}	
			public LogChallengeEventRequest_GameStarted Set_Port(long value)
			{
					request.AddNumber("Port", value);
					return this;
			}	
	
	}

		/// <summary>
		/// Get_Bot sends one numeric attribute, Bot. Nothing else is added beyond the eventKey.
		/// </summary>
		public class LogEventRequest_Get_Bot : GSTypedRequest<LogEventRequest_Get_Bot, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_Get_Bot() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "Get_Bot");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
			public LogEventRequest_Get_Bot Set_Bot(long value)
			{
					request.AddNumber("Bot", value);
					return this;
			}	
	
	}

	/// <summary>
	/// Challenge form of Get_Bot, with the optional challengeInstanceId in addition to the numeric
	/// Bot attribute.
	/// </summary>
	public class LogChallengeEventRequest_Get_Bot : GSTypedRequest<LogChallengeEventRequest_Get_Bot, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_Get_Bot() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Get_Bot");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_Get_Bot SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		public LogChallengeEventRequest_Get_Bot Set_Bot(long value)
			{
					request.AddNumber("Bot", value);
					return this;
			}	
	
	}

		/// <summary>
		/// Has no Set_ methods, so the request carries only the eventKey added by the constructor.
		/// Constructing the object is all the setup this event takes before it is sent.
		/// </summary>
		public class LogEventRequest_Get_Campaign : GSTypedRequest<LogEventRequest_Get_Campaign, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_Get_Campaign() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "Get_Campaign");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
	
	}

	/// <summary>
	/// Besides the eventKey, this challenge form can add only challengeInstanceId.
	/// </summary>
	public class LogChallengeEventRequest_Get_Campaign : GSTypedRequest<LogChallengeEventRequest_Get_Campaign, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_Get_Campaign() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Get_Campaign");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_Get_Campaign SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
	
	}

		/// <summary>
		/// Get_Cup sends two numeric attributes, Cup and CurrentLevel. Both go through AddNumber,
		/// so they arrive as numbers rather than text.
		/// </summary>
		public class LogEventRequest_Get_Cup : GSTypedRequest<LogEventRequest_Get_Cup, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_Get_Cup() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "Get_Cup");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
			public LogEventRequest_Get_Cup Set_Cup(long value)
			{
					request.AddNumber("Cup", value);
					return this;
			}	
			public LogEventRequest_Get_Cup Set_CurrentLevel(long value)
			{
					request.AddNumber("CurrentLevel", value);
					return this;
			}	
	
	}

	/// <summary>
	/// Challenge form of Get_Cup, with the same two numeric setters plus SetChallengeInstanceId.
	/// </summary>
	public class LogChallengeEventRequest_Get_Cup : GSTypedRequest<LogChallengeEventRequest_Get_Cup, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_Get_Cup() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Get_Cup");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_Get_Cup SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		public LogChallengeEventRequest_Get_Cup Set_Cup(long value)
			{
					request.AddNumber("Cup", value);
					return this;
			}	
			public LogChallengeEventRequest_Get_Cup Set_CurrentLevel(long value)
			{
					request.AddNumber("CurrentLevel", value);
					return this;
			}	
	
	}

		/// <summary>
		/// Attribute-free event. Like Get_Campaign, only the eventKey is sent.
		/// </summary>
		public class LogEventRequest_Get_Hangar_Item : GSTypedRequest<LogEventRequest_Get_Hangar_Item, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_Get_Hangar_Item() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "Get_Hangar_Item");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
	
	}

	/// <summary>
	/// The challenge form adds only the optional challenge instance id to the eventKey.
	/// </summary>
	public class LogChallengeEventRequest_Get_Hangar_Item : GSTypedRequest<LogChallengeEventRequest_Get_Hangar_Item, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_Get_Hangar_Item() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Get_Hangar_Item");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_Get_Hangar_Item SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
	
	}

		/// <summary>
		/// Another event with no parameters. The response type is the generic LogEventResponse, so
		/// any data in the reply has to be read from that response rather than from a typed
		/// property here.
		/// </summary>
		public class LogEventRequest_Get_Match_Global_Info : GSTypedRequest<LogEventRequest_Get_Match_Global_Info, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_Get_Match_Global_Info() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "Get_Match_Global_Info");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
	
	}

	/// <summary>
	/// Challenge form of Get_Match_Global_Info, with no attributes beyond challengeInstanceId.
	/// </summary>
	public class LogChallengeEventRequest_Get_Match_Global_Info : GSTypedRequest<LogChallengeEventRequest_Get_Match_Global_Info, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_Get_Match_Global_Info() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Get_Match_Global_Info");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_Get_Match_Global_Info SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
	
	}

		/// <summary>
		/// Parameterless event. The eventKey string is kept with the exact spelling used in the
		/// class name.
		/// </summary>
		public class LogEventRequest_Get_Personnal_Record : GSTypedRequest<LogEventRequest_Get_Personnal_Record, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_Get_Personnal_Record() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "Get_Personnal_Record");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
	
	}

	/// <summary>
	/// Challenge form of Get_Personnal_Record. It mirrors the plain request except for the base
	/// type and the challengeInstanceId setter.
	/// </summary>
	public class LogChallengeEventRequest_Get_Personnal_Record : GSTypedRequest<LogChallengeEventRequest_Get_Personnal_Record, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_Get_Personnal_Record() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Get_Personnal_Record");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_Get_Personnal_Record SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
	
	}

		/// <summary>
		/// Get_Player takes no attributes. Only the eventKey is sent.
		/// </summary>
		public class LogEventRequest_Get_Player : GSTypedRequest<LogEventRequest_Get_Player, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_Get_Player() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "Get_Player");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
	
	}

	/// <summary>
	/// Challenge form of Get_Player.
	/// </summary>
	public class LogChallengeEventRequest_Get_Player : GSTypedRequest<LogChallengeEventRequest_Get_Player, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_Get_Player() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Get_Player");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_Get_Player SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
	
	}

		/// <summary>
		/// Get_ShipConfig takes no attributes. Only the eventKey is sent.
		/// </summary>
		public class LogEventRequest_Get_ShipConfig : GSTypedRequest<LogEventRequest_Get_ShipConfig, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_Get_ShipConfig() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "Get_ShipConfig");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
	
	}

	/// <summary>
	/// Challenge form of Get_ShipConfig, whose only extra is challengeInstanceId.
	/// </summary>
	public class LogChallengeEventRequest_Get_ShipConfig : GSTypedRequest<LogChallengeEventRequest_Get_ShipConfig, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_Get_ShipConfig() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Get_ShipConfig");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_Get_ShipConfig SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
	
	}

		/// <summary>
		/// GetTimeStamp is sent with no attributes. The name differs from the similar Get_Timestay
		/// event below, and each class sends exactly the eventKey string written in its
		/// constructor.
		/// </summary>
		public class LogEventRequest_GetTimeStamp : GSTypedRequest<LogEventRequest_GetTimeStamp, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_GetTimeStamp() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "GetTimeStamp");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
	
	}

	/// <summary>
	/// Challenge form of GetTimeStamp.
	/// </summary>
	public class LogChallengeEventRequest_GetTimeStamp : GSTypedRequest<LogChallengeEventRequest_GetTimeStamp, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GetTimeStamp() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GetTimeStamp");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_GetTimeStamp SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
	
	}

		/// <summary>
		/// Get_Timestay is a distinct eventKey from GetTimeStamp above, so the two classes cannot
		/// be used in place of each other.
		/// </summary>
		public class LogEventRequest_Get_Timestay : GSTypedRequest<LogEventRequest_Get_Timestay, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_Get_Timestay() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "Get_Timestay");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
	
	}

	/// <summary>
	/// Challenge form of Get_Timestay.
	/// </summary>
	public class LogChallengeEventRequest_Get_Timestay : GSTypedRequest<LogChallengeEventRequest_Get_Timestay, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_Get_Timestay() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Get_Timestay");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_Get_Timestay SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
	
	}

		/// <summary>
		/// GetTopLeaderBoard takes no attributes. Only the eventKey is sent.
		/// </summary>
		public class LogEventRequest_GetTopLeaderBoard : GSTypedRequest<LogEventRequest_GetTopLeaderBoard, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_GetTopLeaderBoard() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "GetTopLeaderBoard");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
	
	}

	/// <summary>
	/// Challenge form of GetTopLeaderBoard.
	/// </summary>
	public class LogChallengeEventRequest_GetTopLeaderBoard : GSTypedRequest<LogChallengeEventRequest_GetTopLeaderBoard, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GetTopLeaderBoard() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GetTopLeaderBoard");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_GetTopLeaderBoard SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
	
	}

		/// <summary>
		/// Get_World_Record takes no attributes. Only the eventKey is sent.
		/// </summary>
		public class LogEventRequest_Get_World_Record : GSTypedRequest<LogEventRequest_Get_World_Record, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_Get_World_Record() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "Get_World_Record");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
	
	}

	/// <summary>
	/// Challenge form of Get_World_Record, with no attributes beyond challengeInstanceId.
	/// </summary>
	public class LogChallengeEventRequest_Get_World_Record : GSTypedRequest<LogChallengeEventRequest_Get_World_Record, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_Get_World_Record() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Get_World_Record");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_Get_World_Record SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
	
	}

		/// <summary>
		/// GetGameInfo sends one attribute, SpawnID, and it is numeric here, not the string used by
		/// GameStarted.
		/// </summary>
		public class LogEventRequest_GetGameInfo : GSTypedRequest<LogEventRequest_GetGameInfo, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_GetGameInfo() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "GetGameInfo");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
			/// <summary>
			/// Because this goes through AddNumber, a SpawnID held as text, for example from
			/// GameStarted's string setter, has to be parsed to a long before it can be passed in.
			/// </summary>
			public LogEventRequest_GetGameInfo Set_SpawnID(long value)
			{
					request.AddNumber("SpawnID", value);
					return this;
			}	
	
	}

	/// <summary>
	/// Challenge form of GetGameInfo, keeping the numeric SpawnID.
	/// </summary>
	public class LogChallengeEventRequest_GetGameInfo : GSTypedRequest<LogChallengeEventRequest_GetGameInfo, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GetGameInfo() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GetGameInfo");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_GetGameInfo SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		public LogChallengeEventRequest_GetGameInfo Set_SpawnID(long value)
			{
					request.AddNumber("SpawnID", value);
					return this;
			}	
	
	}

		/// <summary>
		/// InitNewAccount sends a single string attribute, Name.
		/// </summary>
		public class LogEventRequest_InitNewAccount : GSTypedRequest<LogEventRequest_InitNewAccount, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_InitNewAccount() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "InitNewAccount");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
			/// <summary>
			/// The name is passed through unchanged as text under the key "Name". No length or
			/// content checks happen in this builder.
			/// </summary>
			public LogEventRequest_InitNewAccount Set_Name(string value)
			{
					request.AddString("Name", value);
					return this;
			}	
	
	}

	/// <summary>
	/// Challenge form of InitNewAccount, with Name plus the optional challengeInstanceId.
	/// </summary>
	public class LogChallengeEventRequest_InitNewAccount : GSTypedRequest<LogChallengeEventRequest_InitNewAccount, GameSparks.Api.Responses.LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_InitNewAccount() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "InitNewAccount");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new GameSparks.Api.Responses.LogChallengeEventResponse((GSData)response);
		}
	
		public LogChallengeEventRequest_InitNewAccount SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		public LogChallengeEventRequest_InitNewAccount Set_Name(string value)
			{
					request.AddString("Name", value);
					return this;
			}	
	
	}

		/// <summary>
		/// InviteFriends has only a plain variant. It sends Friend, ChallengeID and ChallengerName
		/// as strings, so the challenge id travels as an ordinary attribute rather than through
		/// challengeInstanceId.
		/// </summary>
		public class LogEventRequest_InviteFriends : GSTypedRequest<LogEventRequest_InviteFriends, GameSparks.Api.Responses.LogEventResponse>
		{
			public LogEventRequest_InviteFriends() : 
					base("LogEventRequest")
			{
				request.AddString("eventKey", "InviteFriends");
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new GameSparks.Api.Responses.LogEventResponse((GSData)response);
			}
		
			/// <summary>
			/// Only one Friend value fits in a request, because the key is fixed. Inviting several
			/// friends takes either several requests or a value the caller encodes into one string.
			/// </summary>
			public LogEventRequest_InviteFriends Set_Friend(string value)
			{
					request.AddString("Friend", value);
					return this;
			}	
			/// <summary>
			/// Uses the same ChallengeID key as ForceStartRace, again as a plain string attribute.
			/// </summary>
			public LogEventRequest_InviteFriends Set_ChallengeID(string value)
			{
					request.AddString("ChallengeID", value);
					return this;
			}	
			/// <summary>
			/// The challenger's display name is sent as given. Together with Friend and
			/// ChallengeID, it forms the full attribute set of this event.
			/// </summary>
			public LogEventRequest_InviteFriends Set_ChallengerName(string value)
			{
					request.AddString("ChallengerName", value);
					return this;
			}	
	
	}
}
