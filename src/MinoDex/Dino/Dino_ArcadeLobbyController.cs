/*
 * Base for lobby screens that work through the scene's Dino_DataManager. Awake finds the manager
 * and registers this controller with it, and OnDestroy unregisters it. The protected request
 * methods forward lobby actions to the manager, and server events come back through the abstract
 * callbacks that each concrete lobby implements. A Dino_DataManager must already be in the loaded
 * scene when Awake runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using RalmeNo.Common;

using RalmeNo.Common.Connection;

namespace MinoDex.Dino {
	public abstract class Dino_ArcadeLobbyController : MonoBehaviour, IConnector {

		/// <summary>
		/// Protected so subclasses can send requests the base does not wrap, such as the
		/// two-argument join in the fish lobby.
		/// </summary>
		protected Dino_DataManager dataManager;

		public abstract void OnRequestReconnect ();

		public abstract void OnReceiveSystemConnected (long id, string username, double credit, string dateTime, int avatarId,
			int baseCurrType, double baseCurrRate, int playerCurrType, double playerCurrRate, string countryCode);

		public abstract void OnReceiveTableList (List<Dino_ArcadeLobbyRoomData> lobbyTableDataList);

		public abstract void OnReceiveTableUpdate (Dino_ArcadeLobbyRoomData lobbyTableData);

		public abstract void OnReceiveJoinTableReject (string message);

		public abstract void OnReceiveJoinTableSuccess (int type);

		public abstract void OnReceiveLobbyMessage (string message);

		public abstract void OnConnectionClosed (RalmeNo.Common.Connection.GSConnectionErrorType type, RalmeNo.Common.Connection.GSGameState gameState);

		public abstract void OnPlayerCreditUpdate (double credit);

		public abstract void OnUpdateServerRespondTime (double range);

		public abstract void OnReceiveSystemMaintenance (int type, string message, string fromDate, string toDate);

		public abstract void LoadGameScene ();

		/// <summary>
		/// Subclasses that override Awake must call base.Awake; otherwise dataManager stays null
		/// and every request, and OnDestroy, throws.
		/// </summary>
		protected virtual void Awake ()
		{
			dataManager = UnityEngine.Object.FindObjectOfType<Dino_DataManager> ();
			dataManager.Register (this);
		}

		public void RequestLogout ()
		{
			dataManager.OnRequestLogout ();
		}

		protected void RequestJoinTable (int tableId)
		{
			dataManager.OnRequestJoinTable (tableId);
		}

		protected void RequestTableList (int categoryId)
		{
			dataManager.OnRequestTableList (categoryId);
		}

		/// <summary>
		/// Pairs with the Register call in Awake.
		/// </summary>
		private void OnDestroy ()
		{
			dataManager.Unregister (this);
		}
	}

}
