/*
 * Lobby view between the UI and the fish lobby controller. Map choices call back into the
 * controller to join, and connection and credit updates are passed down to the info view.
 */
using System.Collections.Generic;
using UnityEngine;
using MinoDex.Dino;

namespace MinoDex.Dino {
	public class Dino_LobbyContentView : MonoBehaviour {
		[SerializeField] Dino_FishLobbyController controller;
		[SerializeField] Dino_Lobby_MapSelection mapSelectUI;
		[SerializeField] Dino_LobbyInfoView infoView;

		public void UpdateGameList (List<Dino_ArcadeLobbyRoomData> gameList)
		{
		}

		public void SystemConnected (string username, double credit)
		{
			infoView.ShowInfo (username, credit);
		}

		public void OnRequestJoinRoom (int mapId)
		{
			// The table id is fixed at 0; only the map varies.
			controller.RequestJoinTable (mapId, 0);

		}

		public void OnPlayerCreditUpdate (double credit)
		{
			infoView.UpdateInfo (credit);
		}

		public void OnJoinRoomSuccess (int gameType)
		{
		}
	}

}
