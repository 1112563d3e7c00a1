/*
 * Extends the GameSparks leaderboard response types so that each entry also exposes a nullable
 * SCORER number read from its data. The _Single response reads the "data", "first" and "last"
 * object lists and wraps each GSData item in a _LeaderboardEntry_Single.
 */
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class _LeaderboardEntry_Single : LeaderboardDataResponse._LeaderboardData	{
		
		public _LeaderboardEntry_Single(GSData data) : base(data){}

		public long? SCORER{
			get{
				return response.GetNumber("SCORER");
			}
		}
	}
	
	public class LeaderboardDataResponse_Single : LeaderboardDataResponse{
		
		public LeaderboardDataResponse_Single(GSData data) : base(data){}
		
		public GSEnumerable<_LeaderboardEntry_Single> Data_Single{
			get{
				// Each read of these three properties builds a new enumerable. They differ only in
				// the response key they read.
				return new GSEnumerable<_LeaderboardEntry_Single>(response.GetObjectList("data"), (data) => { return new _LeaderboardEntry_Single(data); } );
			}
		}
		public GSEnumerable<_LeaderboardEntry_Single> First_Single{
			get{
				return new GSEnumerable<_LeaderboardEntry_Single>(response.GetObjectList("first"), (data) => { return new _LeaderboardEntry_Single(data); } );
			}
		}
		public GSEnumerable<_LeaderboardEntry_Single> Last_Single{
			get{
				return new GSEnumerable<_LeaderboardEntry_Single>(response.GetObjectList("last"), (data) => { return new _LeaderboardEntry_Single(data); } );
			}
		}
	}
}
