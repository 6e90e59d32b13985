// Project class (was missing): the Gen A lobby's list of game tiles; DownloadManager finds the tile of a game by its id.
using UnityEngine;
using ValbeTia.Lobby.Model;

namespace ValbeTia.Lobby
{
    public class LobbyContentManager : MonoBehaviour
    {
        public GameRoom FindGameRoomWithId(string id)
        {
            foreach (GameRoom room in GetComponentsInChildren<GameRoom>(true))
            {
                if (room.gameData != null && room.gameData.id == id)
                {
                    return room;
                }
            }
            return null;
        }
    }
}
