using UnityEngine;
using ValbeTia.Lobby.Model;

namespace ValbeTia.Lobby.EventPopUp
{
    public class EventPopUpTrigger : MonoBehaviour
    {
        [SerializeField] private string gameId; 
        [SerializeField] private LobbyManager lobbyManager;

        void Awake()
        {
            lobbyManager = FindObjectOfType<LobbyManager>();
        }
        
        public void Trigger()
        {
            // Only the id is set on this GameData before it is sent to the lobby. Without a
            // LobbyManager the trigger does nothing.
            GameData gameData = new GameData();
            gameData.id = gameId;
            if (lobbyManager != null)
            {
                lobbyManager.WebContentOpenInApp(gameData);
            }
        }
    }
}
