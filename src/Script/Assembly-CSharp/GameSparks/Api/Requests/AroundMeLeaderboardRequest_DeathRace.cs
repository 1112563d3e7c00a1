using System.Collections.Generic;
using System.Linq.Expressions;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	/// <summary>
	/// Typed request bound to the DeathRace leaderboard. Replies are parsed into
	/// AroundMeLeaderboardResponse_DeathRace, so their entries expose SCORER.
	/// </summary>
	public class AroundMeLeaderboardRequest_DeathRace : Core.GSTypedRequest<AroundMeLeaderboardRequest_DeathRace,AroundMeLeaderboardResponse_DeathRace>
	{
		public AroundMeLeaderboardRequest_DeathRace() : base("AroundMeLeaderboardRequest"){
			// The short code is fixed here, so every instance targets DeathRace. Use the CountDown
			// class for that board.
			request.AddString("leaderboardShortCode", "DeathRace");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new AroundMeLeaderboardResponse_DeathRace(response);
		}
		
		/// <summary>
		/// Each setter writes one field and returns this, so calls can be chained before sending.
		/// </summary>
		public AroundMeLeaderboardRequest_DeathRace SetEntryCount(long entryCount)
		{
			request.AddNumber("entryCount", entryCount);
			return this;
		}
		/// <summary>
		/// If specified, the friendIds of the players are used to filter the leaderboard social data; all friend ids are used if not specified
		/// </summary>
		public AroundMeLeaderboardRequest_DeathRace SetFriendIds(List<string> friendIds)
		{
			request.AddStringList("friendIds", friendIds);
			return this;
		}
		public AroundMeLeaderboardRequest_DeathRace SetIncludeFirst(long includeFirst)
		{
			request.AddNumber("includeFirst", includeFirst);
			return this;
		}
		public AroundMeLeaderboardRequest_DeathRace SetIncludeLast(long includeLast)
		{
			request.AddNumber("includeLast", includeLast);
			return this;
		}
		public AroundMeLeaderboardRequest_DeathRace SetSocial(bool social)
		{
			request.AddBoolean("social", social);
			return this;
		}
		/// <summary>
		/// If specified, the list of team ids is used to filter the leaderboard team data
		/// </summary>
		public AroundMeLeaderboardRequest_DeathRace SetTeamIds(List<string> teamIds)
		{
			request.AddStringList("teamIds", teamIds);
			return this;
		}
		public AroundMeLeaderboardRequest_DeathRace SetTeamTypes(List<string> teamTypes)
		{
			request.AddStringList("teamTypes", teamTypes);
			return this;
		}
	}
	
}
