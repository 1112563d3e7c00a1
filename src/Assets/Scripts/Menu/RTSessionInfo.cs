using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;

//the real-time session of an online match (after the GameSparks RT tutorial): the players the match lists
public class RTSessionInfo
{
    private List<GSData> _playerList;

    public RTSessionInfo(MatchFoundMessage message)
    {
        _playerList = message.BaseData.GetGSDataList("participants");
    }

    //a match with friends lists its participants in the script data, as GamesparksClientControl.MatchDetailsRequestHandler reads them
    public RTSessionInfo(MatchDetailsResponse message)
    {
        _playerList = message.ScriptData.GetGSDataList("participants");
    }

    public List<GSData> GetPlayerList()
    {
        return _playerList;
    }
}
