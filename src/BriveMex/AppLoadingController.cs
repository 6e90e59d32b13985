/*
 * Runs the loading scene. It returns to the start scene when the game manager singleton is not
 * alive, and otherwise requests player info, jackpot and game list from the lobby service. Each
 * reply comes back through OnDataReceived and is routed by service type. A player-info status
 * other than 200 reports a connection error that returns to app start, and the game-list reply
 * moves the app to the lobby. The three requests are sent one after another without waiting for
 * any reply.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using SimpleJSON;
using ValbeTia.Utils;
using BriveMex.Network;

namespace BriveMex
{
	public class AppLoadingController : MonoBehaviour, LobbyServiceManager.IServiceDataResolver
	{
		private void Awake()
		{
			if (!Singleton<ValbeTiaGameManager>.IsAlive)
			{
				SceneManager.LoadScene ("_newAppStart");
			}
		}

		private void Start ()
		{						
			Configuration.SwitchToPortrait = false;
			ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.playerinfo, BestHTTP.HTTPMethods.Get, this, true, null);
			ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.jackpot, BestHTTP.HTTPMethods.Get, this, true, null);
			ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.gamelist, BestHTTP.HTTPMethods.Get, this, true, null);
		}
        #region LobbyServiceManager.IServiceDataResolver implementation

        /// <summary>
        /// _resolveResult tells the service manager whether the reply was accepted, and service
        /// types not listed report false.
        /// </summary>
        public void OnDataReceived (LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
		{
			switch (_serviceType) {
			case LobbyServiceAPI.playerinfo:
                _resolveResult = this.ResolvePlayerInfoData(_response);
                break;
            case LobbyServiceAPI.jackpot:
                _resolveResult = this.ResolveJackpotData(_response);
                break;
            case LobbyServiceAPI.gamelist:
                _resolveResult = this.ResolveGamelistData(_response);
                break;
            default:
				_resolveResult = false;
				break;
			}
		}

		private bool ResolvePlayerInfoData (object _response)
		{
            // The reply is a JSON string, and its status is read from details.status.
            JSONNode node = JSON.Parse(((string)_response));
            int code = node["details"]["status"].AsInt;
            if (code == 200)
			{
				return true;
			}
            // Shows the server's description for the failed status and sends the player back to
            // app start.
            this.NotifyConnectionError(code, node["details"]["description"], ValbeTiaGameManager.ErrorAction.BackToAppStart, null);
            return false;
		}

        private bool ResolveJackpotData (object _response)
        {
            JSONNode node = JSON.Parse(((string)_response));
            int code = node["details"]["status"].AsInt;
            if (code == 200)
            {
                return true;
            }
            return true;
        }

        private bool ResolvePromotionData (object _response)
		{
			return true;
		}

		private bool ResolveGamelistData (object _response)
		{
            // Receiving the game list is what moves the app on from loading to the lobby.
            Singleton<ValbeTiaGameManager>.Instance.GoToAppLobby();
            return true;
		}

        /// <summary>
        /// Forwards to the game manager, which defaults to taking no action and having no dismiss
        /// callback.
        /// </summary>
        public void NotifyConnectionError(int _code, string _message, ValbeTiaGameManager.ErrorAction _action = ValbeTiaGameManager.ErrorAction.DoNothing, Action _dismissAction = null)
        {
            Singleton<ValbeTiaGameManager>.Instance.NotifyConnectionError(_code, _message, _action, _dismissAction);
        }

		#endregion
	}
}
