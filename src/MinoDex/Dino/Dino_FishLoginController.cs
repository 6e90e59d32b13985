/*
 * Drives login for the fish game. Start asks the base class to check the client version against a
 * fixed endpoint, and a successful check passes the returned login URL on to OnRequestLogin. The
 * remaining callbacks only log, except OnRequestReconnect, which forwards to the scene's GameImpl.
 */
using UnityEngine;
using RalmeNo.Common;
using UnityEngine.SceneManagement;
using RalmeNo.Common.Connection;

namespace MinoDex.Dino
{
	public class Dino_FishLoginController : Dino_ArcadeLoginController
	{
		private void Start()
		{
			OnRequestCheckVersion("http://203.0.113.20:8080/func/jsx/check_mobile_version");
		}

		public override void OnCheckVersionFailed()
		{
			Debug.Log("Check Version Fail");
		}

		public override void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom, string mainTo, string downloadLink)
		{
			Debug.Log("Check Version Success : " + type);
			// Only loginUrl is used from the check result; the version, the from and to values and
			// the download link are ignored here.
			OnRequestLogin(loginUrl, "demo_user", "PASSWORD_PLACEHOLDER", string.Empty);
		}

		public override void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
		{
			Debug.Log("On Connection Close : " + type);
		}

		public override void OnFailure(GSConnectionErrorType typeId)
		{
			Debug.Log("Login Fail : " + typeId);
		}

		public override void OnReceiveJoinTableSuccess(int cardType)
		{
			Debug.Log("Join table Success : " + cardType);
		}

		public override void OnRequestReconnect()
		{
			GameImpl gameImpl = FindObjectOfType<GameImpl>();
			gameImpl.RequestReconnect();
		}

		public override void OnSuccess(int typeId)
		{
			Debug.Log("Login SUccess : " + typeId);
		}

	}
}
