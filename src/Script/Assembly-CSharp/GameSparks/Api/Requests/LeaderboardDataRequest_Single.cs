using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	/// <summary>
	/// Paged data request fixed to the Single leaderboard. Besides the usual paging and filter
	/// fields, it accepts an offset and a challenge instance id.
	/// </summary>
	public class LeaderboardDataRequest_Single : Core.GSTypedRequest<LeaderboardDataRequest_Single,LeaderboardDataResponse_Single>
	{
		public LeaderboardDataRequest_Single() : base("LeaderboardDataRequest"){
			// The short code is set only at construction; this class offers no setter to point it
			// at another board.
			request.AddString("leaderboardShortCode", "Single");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LeaderboardDataResponse_Single(response);
		}
		
		/// <summary>
		/// If specified, provides the challenge instance id to use to filter the leaderboard data
		/// </summary>
		public LeaderboardDataRequest_Single SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		/// <summary>
		/// Every setter returns this, so a request can be built and sent in one chained expression.
		/// </summary>
		public LeaderboardDataRequest_Single SetEntryCount(long entryCount)
		{
			request.AddNumber("entryCount", entryCount);
			return this;
		}
		/// <summary>
		/// If specified, the friendIds of the players are used to filter the leaderboard social data; all friend ids are used if not specified
		/// </summary>
		public LeaderboardDataRequest_Single SetFriendIds(List<string> friendIds)
		{
			request.AddStringList("friendIds", friendIds);
			return this;
		}
		public LeaderboardDataRequest_Single SetIncludeFirst(long includeFirst)
		{
			request.AddNumber("includeFirst", includeFirst);
			return this;
		}
		public LeaderboardDataRequest_Single SetIncludeLast(long includeLast)
		{
			request.AddNumber("includeLast", includeLast);
			return this;
		}
		public LeaderboardDataRequest_Single SetOffset(long offset)
		{
			request.AddNumber("offset", offset);
			return this;
		}
		public LeaderboardDataRequest_Single SetSocial(bool social)
		{
			request.AddBoolean("social", social);
			return this;
		}
		/// <summary>
		/// If specified, the list of team ids is used to filter the leaderboard team data
		/// </summary>
		public LeaderboardDataRequest_Single SetTeamIds(List<string> teamIds)
		{
			request.AddStringList("teamIds", teamIds);
			return this;
		}
		public LeaderboardDataRequest_Single SetTeamTypes(List<string> teamTypes)
		{
			request.AddStringList("teamTypes", teamTypes);
			return this;
		}
	}
	
}
