/*
 * Concrete lobby for the fish game that turns manager callbacks into UI. Connection info and
 * credit go to the content view, and rejections and closed connections go to the error view. A
 * successful join loads the map scene asynchronously. Players pick a map through the content view,
 * which calls the two-argument RequestJoinTable here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using RalmeNo.Common;
using RalmeNo.Common.Connection;

namespace MinoDex.Dino {
	public class Dino_FishLobbyController : Dino_ArcadeLobbyController {
		[SerializeField] Dino_LobbyContentView mainView;
		[SerializeField] Dino_ErrorView errorView;
		[SerializeField] GameObject loading;

		private void Start ()
		{
		}

		public override void OnConnectionClosed (GSConnectionErrorType type, GSGameState gameState)
		{
			// The error type and game state are ignored, so every close shows the same message.
			errorView.Show ("Please check your network connection or contact customer service.");
		}

		public override void OnPlayerCreditUpdate (double credit)
		{
			mainView.OnPlayerCreditUpdate (credit);
		}

		public override void OnReceiveJoinTableReject (string message)
		{
			errorView.Show (message);
		}

		public override void OnReceiveJoinTableSuccess (int type)
		{
			// Loads asynchronously so the lobby keeps running while the map scene loads;
			// LoadGameScene below does the same load synchronously.
			SceneManager.LoadSceneAsync ("SM_AC_Dino_Map");
		}

		public override void OnReceiveLobbyMessage (string message)
		{
			Debug.Log ("Lobby Msg : " + message);
		}

		public override void OnRequestReconnect ()
		{
			// Reconnect is delegated to the GameImpl found in the scene, which must exist or this
			// call throws.
			GameImpl gameImpl = FindObjectOfType<GameImpl> ();
			gameImpl.RequestReconnect ();
		}

		public override void OnReceiveSystemConnected (long id, string username, double credit, string dateTime, int avatarId,
			int baseCurrType, double baseCurrRate, int playerCurrType, double playerCurrRate, string countryCode)
		{
			mainView.SystemConnected (username, credit);

			// The loading overlay is hidden only when the server sent an id other than -1 and a
			// non-empty username, although the view above is updated in every case.
			if (id != -1 && !string.IsNullOrEmpty (username)) {
				loading.SetActive (false);
			}
				
		}

		public override void OnReceiveSystemMaintenance (int type, string message, string fromDate, string toDate)
		{
			Debug.Log ("System Maintenance : " + type);
		}

		public override void OnReceiveTableList (List<Dino_ArcadeLobbyRoomData> lobbyTableDataList)
		{
		}

		public override void OnReceiveTableUpdate (Dino_ArcadeLobbyRoomData lobbyTableData)
		{
		}

		public override void OnUpdateServerRespondTime (double range)
		{
		}

		/// <summary>
		/// Public two-argument method beside the protected single-argument one in the base; the
		/// content view passes a map id and table 0.
		/// </summary>
		public void RequestJoinTable (int mapId, int tableId)
		{
			dataManager.OnRequestJoinTable (mapId, tableId);
		}

		public override void LoadGameScene ()
		{
			SceneManager.LoadScene ("SM_AC_Dino_Map");
		}


	}

}
