/*
 * Base for login screens. Awake finds and registers with the scene's Dino_DataManager, and
 * OnDestroy unregisters. Subclasses start a version check through OnRequestCheckVersion and
 * receive results through the abstract callbacks, such as OnCheckVersionSuccess, which carries the
 * login URL for the next step.
 */
using RalmeNo.Common;
using RalmeNo.Common.Connection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MinoDex.Dino
{
	public abstract class Dino_ArcadeLoginController : MonoBehaviour, IConnector
	{
		/// <summary>
		/// Private here, unlike in the lobby base, so subclasses reach the manager only through the
		/// protected request methods.
		/// </summary>
		private Dino_DataManager dataManager;
		private string verionKey = string.Empty;

		public abstract void OnRequestReconnect();

		public abstract void OnSuccess(int typeId);

		public abstract void OnFailure(GSConnectionErrorType typeId);

		public abstract void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState);

		public abstract void OnCheckVersionSuccess(int type,
			string version,
			string loginUrl,
			string mainFrom,
			string mainTo,
			string downloadLink);

		public abstract void OnCheckVersionFailed();

		public abstract void OnReceiveJoinTableSuccess(int cardType);

		protected virtual void Awake()
		{
			dataManager = FindObjectOfType<Dino_DataManager>();
			dataManager.Register(this);
		}

		private void OnDestroy()
		{
			dataManager.Unregister(this);
		}

		protected void OnRequestLogin(string url, string username, string password, string nickname)
		{

		}

		protected void OnRequestCheckVersion(string url)
		{
			dataManager.OnRequestCheckVersion(url);
		}

	}
}
