using System.Collections.Generic;
using System.Linq.Expressions;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	/// <summary>
	/// Typed request bound to the CountDown leaderboard. Replies are parsed into
	/// AroundMeLeaderboardResponse_CountDown, so their entries expose SCORER.
	/// </summary>
	public class AroundMeLeaderboardRequest_CountDown : Core.GSTypedRequest<AroundMeLeaderboardRequest_CountDown,AroundMeLeaderboardResponse_CountDown>
	{
		public AroundMeLeaderboardRequest_CountDown() : base("AroundMeLeaderboardRequest"){
			// The short code is fixed here, so every instance targets CountDown. Use the DeathRace
			// class for that board.
			request.AddString("leaderboardShortCode", "CountDown");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new AroundMeLeaderboardResponse_CountDown(response);
		}
		
		/// <summary>
		/// Each setter writes one field and returns this, so calls can be chained before sending.
		/// </summary>
		public AroundMeLeaderboardRequest_CountDown SetEntryCount(long entryCount)
		{
			request.AddNumber("entryCount", entryCount);
			return this;
		}
		/// <summary>
		/// If specified, the friendIds of the players are used to filter the leaderboard social data; all friend ids are used if not specified
		/// </summary>
		public AroundMeLeaderboardRequest_CountDown SetFriendIds(List<string> friendIds)
		{
			request.AddStringList("friendIds", friendIds);
			return this;
		}
		public AroundMeLeaderboardRequest_CountDown SetIncludeFirst(long includeFirst)
		{
			request.AddNumber("includeFirst", includeFirst);
			return this;
		}
		public AroundMeLeaderboardRequest_CountDown SetIncludeLast(long includeLast)
		{
			request.AddNumber("includeLast", includeLast);
			return this;
		}
		public AroundMeLeaderboardRequest_CountDown SetSocial(bool social)
		{
			request.AddBoolean("social", social);
			return this;
		}
		/// <summary>
		/// If specified, the list of team ids is used to filter the leaderboard team data
		/// </summary>
		public AroundMeLeaderboardRequest_CountDown SetTeamIds(List<string> teamIds)
		{
			request.AddStringList("teamIds", teamIds);
			return this;
		}
		public AroundMeLeaderboardRequest_CountDown SetTeamTypes(List<string> teamTypes)
		{
			request.AddStringList("teamTypes", teamTypes);
			return this;
		}
	}
	
}
