using UnityEngine;
using ValbeTia.Lobby.Model;

namespace ValbeTia.Lobby.EventPopUp
{
    public class EventPopUpTrigger : MonoBehaviour
    {
        [SerializeField] private string gameId; 
        [SerializeField] private BriveMex.AppLobbyController lobbyManager;

        void Awake()
        {
            lobbyManager = FindObjectOfType<BriveMex.AppLobbyController>();
        }
        
        public void Trigger()
        {
            // Only the id and the in-app web handling are set on this GameData before it is sent
            // to the lobby. Without an AppLobbyController the trigger does nothing.
            BriveMex.GameData gameData = new BriveMex.GameData();
            gameData.gameId = gameId;
            gameData.type = BriveMex.GameData.Type.HTML5;
            gameData.webContentHandle = BriveMex.GameData.WebContentHandling.OpenInApp;
            if (lobbyManager != null)
            {
                lobbyManager.TriggerDoGameLogin(gameData);
            }
        }
    }
}
