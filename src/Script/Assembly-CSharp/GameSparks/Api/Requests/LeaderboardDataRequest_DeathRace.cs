using System.Collections.Generic;
using System.Linq.Expressions;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	/// <summary>
	/// Unlike the around-me request for the same board, this one also accepts an offset and a
	/// challenge instance id.
	/// </summary>
	public class LeaderboardDataRequest_DeathRace : Core.GSTypedRequest<LeaderboardDataRequest_DeathRace,LeaderboardDataResponse_DeathRace>
	{
		public LeaderboardDataRequest_DeathRace() : base("LeaderboardDataRequest"){
			// The short code is set only at construction; this class offers no setter to point it
			// at another board.
			request.AddString("leaderboardShortCode", "DeathRace");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// The reply is wrapped so Data_DeathRace, First_DeathRace and Last_DeathRace yield
			// entries that carry SCORER.
			return new LeaderboardDataResponse_DeathRace(response);
		}
		
		/// <summary>
		/// The leaderboard data will be filtered by this challenge
		/// </summary>
		public LeaderboardDataRequest_DeathRace SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		/// <summary>
		/// Every setter returns this, so a request can be built and sent in one chained expression.
		/// </summary>
		public LeaderboardDataRequest_DeathRace SetEntryCount(long entryCount)
		{
			request.AddNumber("entryCount", entryCount);
			return this;
		}
		/// <summary>
		/// If specified, the friendIds of the players are used to filter the leaderboard social data; all friend ids are used if not specified
		/// </summary>
		public LeaderboardDataRequest_DeathRace SetFriendIds(List<string> friendIds)
		{
			request.AddStringList("friendIds", friendIds);
			return this;
		}
		public LeaderboardDataRequest_DeathRace SetIncludeFirst(long includeFirst)
		{
			request.AddNumber("includeFirst", includeFirst);
			return this;
		}
		public LeaderboardDataRequest_DeathRace SetIncludeLast(long includeLast)
		{
			request.AddNumber("includeLast", includeLast);
			return this;
		}
		public LeaderboardDataRequest_DeathRace SetOffset(long offset)
		{
			request.AddNumber("offset", offset);
			return this;
		}
		public LeaderboardDataRequest_DeathRace SetSocial(bool social)
		{
			request.AddBoolean("social", social);
			return this;
		}
		/// <summary>
		/// If specified, the list of team ids is used to filter the leaderboard team data
		/// </summary>
		public LeaderboardDataRequest_DeathRace SetTeamIds(List<string> teamIds)
		{
			request.AddStringList("teamIds", teamIds);
			return this;
		}
		public LeaderboardDataRequest_DeathRace SetTeamTypes(List<string> teamTypes)
		{
			request.AddStringList("teamTypes", teamTypes);
			return this;
		}
	}
	
}
