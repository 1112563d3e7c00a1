/*
 * Gives typed access to an around-me leaderboard reply for one leaderboard. Each property reads
 * one list from the reply ("data", "first" or "last") and wraps every element as a
 * _LeaderboardEntry_CountDown, so callers can read SCORER on each entry.
 */
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class AroundMeLeaderboardResponse_CountDown : AroundMeLeaderboardResponse{
		
		public AroundMeLeaderboardResponse_CountDown(GSData data) : base(data){}
		
		public GSEnumerable<_LeaderboardEntry_CountDown> Data_CountDown{
			get{
				// Each read builds a new wrapper over the list, with nothing cached between reads.
				return new GSEnumerable<_LeaderboardEntry_CountDown>(response.GetObjectList("data"), (data) => { return new _LeaderboardEntry_CountDown(data); } );
			}
		}
		public GSEnumerable<_LeaderboardEntry_CountDown> First_CountDown{
			get{
				return new GSEnumerable<_LeaderboardEntry_CountDown>(response.GetObjectList("first"), (data) => { return new _LeaderboardEntry_CountDown(data); } );
			}
		}
		public GSEnumerable<_LeaderboardEntry_CountDown> Last_CountDown{
			get{
				return new GSEnumerable<_LeaderboardEntry_CountDown>(response.GetObjectList("last"), (data) => { return new _LeaderboardEntry_CountDown(data); } );
			}
		}
	}
}
