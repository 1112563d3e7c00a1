/*
 * Defines the entry type for one leaderboard, which adds a SCORER number to the base leaderboard
 * row. It also defines a data response whose "data", "first" and "last" lists are each wrapped in
 * that entry type. The around-me response for the same leaderboard reuses this entry class, so
 * both replies expose entries the same way.
 */
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class _LeaderboardEntry_DeathRace : LeaderboardDataResponse._LeaderboardData	{
		
		public _LeaderboardEntry_DeathRace(GSData data) : base(data){}

		public long? SCORER{
			get{
				// The getter returns long?, so callers must allow for an entry without a SCORER
				// number.
				return response.GetNumber("SCORER");
			}
		}
	}
	
	public class LeaderboardDataResponse_DeathRace : LeaderboardDataResponse{
		
		public LeaderboardDataResponse_DeathRace(GSData data) : base(data){}
		
		public GSEnumerable<_LeaderboardEntry_DeathRace> Data_DeathRace{
			get{
				return new GSEnumerable<_LeaderboardEntry_DeathRace>(response.GetObjectList("data"), (data) => { return new _LeaderboardEntry_DeathRace(data); } );
			}
		}
		public GSEnumerable<_LeaderboardEntry_DeathRace> First_DeathRace{
			get{
				return new GSEnumerable<_LeaderboardEntry_DeathRace>(response.GetObjectList("first"), (data) => { return new _LeaderboardEntry_DeathRace(data); } );
			}
		}
		public GSEnumerable<_LeaderboardEntry_DeathRace> Last_DeathRace{
			get{
				return new GSEnumerable<_LeaderboardEntry_DeathRace>(response.GetObjectList("last"), (data) => { return new _LeaderboardEntry_DeathRace(data); } );
			}
		}
	}
}
