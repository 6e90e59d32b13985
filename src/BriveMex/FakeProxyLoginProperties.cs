/*
 * Logs in to the lobby and then opens a proxy connection with the token it gets back. On Start, a
 * "fakeLogin" POST goes out through the game manager's lobby service manager, with this component
 * as its own resolver. OnDataReceived parses the JSON reply, stores the player id and token, and
 * raises a data-received event. DoProxyLogin later gives that token to VMProxyConnManager to
 * connect. The login and close listeners set IsProxyConnected and run one-shot callbacks. The
 * fakeLogin reply has to be resolved before DoProxyLogin can use a fresh token.
 */
using BestHTTP;
using SimpleJSON;
using System;
using UnityEngine;
using BriveMex.Network;

namespace BriveMex {
  public class FakeProxyLoginProperties : MonoBehaviour, LobbyServiceManager.IServiceDataResolver {
		[SerializeField]
		private string _playerID;
		[SerializeField]
		private string _url = "http://203.0.113.89:11990/signalr";
		[SerializeField]
		private string _hub = "centralHub";
		[SerializeField]
		private string _playerLoginID;
		[SerializeField]
		private string _password;
		[SerializeField]
		private string _appKey;
		[SerializeField]
		private string _opID;
		[SerializeField]
		private int _clientType;
		[SerializeField]
		private string _lobbyToken;

		public static string tempApiUrl = "http://203.0.113.12:8383/MobileLobbyWS.svc/";

		public enum AppID {
			TaiXiu, Chat
		}

		/// <summary>
		/// One-shot callbacks: each is cleared after it runs, and every DoProxyLogin call replaces
		/// both.
		/// </summary>
		Action onProxyConnected;
		Action onProxyDisconnected;
		VMProxyConnManager proxyCManager = new VMProxyConnManager ();
		FakeLobbyLogin lobbyServiceLogin = new FakeLobbyLogin ();

    public static LobbyServiceManager mLobbyServiceManagerHandler { get; internal set; }
    public bool IsProxyConnected { get; internal set; }

    void Start() {
      Debug.Log(ValbeTiaGameManager.Instance + string.Empty);

      DoFakeLogin();
    }

    public string GetLobbyToken() {
      return _lobbyToken;
    }

		public string GetUsername() {
			return _playerID;
		}

    /// <summary>
    /// Does nothing unless connected, and does not clear IsProxyConnected itself.
    /// </summary>
    public void ResetProxy() {
      if (IsProxyConnected) {
        ValbeTiaGameManager.mLobbyEventDispatcherHandler.RemoveEventListener(LobbyEventType.logout, ResetProxy);
        ValbeTiaGameManager.mLobbyEventDispatcherHandler.RemoveEventListener(LobbyEventType.errorCritical, ResetProxy);
        proxyCManager.EndConnect();
      }
    }

    public void DoFakeLogin() {
      FakeLobbyLogin.Request request = new FakeLobbyLogin.Request ();
			request.appKey = _appKey;
			request.playerPassword = _password;
			request.playerLoginId = _playerLoginID;

			// The reply for this request comes back through OnDataReceived, because this component
			// is passed as the resolver.
			ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnectionCustomServiceType (lobbyServiceLogin, "fakeLogin", string.Empty, HTTPMethods.Post, this, true, request);
    }

    public void DoProxyLogin(bool _isForceReconnect = false, Action _onConnected = null, Action _onDisconnected = null) {
      // A forced reconnect on a live connection tears it down first, so the else branch below
      // opens a new one.
      if (IsProxyConnected && _isForceReconnect) {
        ResetProxy();
        IsProxyConnected = false;
      }

      onProxyConnected = _onConnected;
      onProxyDisconnected = _onDisconnected;

      // When already connected, the success listener runs at once, so the new connect callback
      // fires immediately.
      if (IsProxyConnected) {
        Debug.LogWarning("IsProxyConnected: " + IsProxyConnected);
        ProxyLoginSuccessListener();
      }
      else {
        // Sends whatever the last resolved fakeLogin reply stored, or the serialized token if no
        // reply has come yet.
        proxyCManager.setTicket(_lobbyToken);
        proxyCManager.setLoginInfo(_clientType, _opID);
        proxyCManager.init(_url, _hub);
        proxyCManager.addLoginListener(ProxyLoginSuccessListener);
        proxyCManager.addCloseListener(ProxyCloseListener);
        proxyCManager.startConnect();
      }
    }

		public void OnDataReceived (LobbyServiceAPI _serviceType, object _response, out bool _resolveResult) {
			// Stays false only when custom data fails the cast; any other service type counts as
			// resolved.
			_resolveResult = false;


			switch (_serviceType) {
			case LobbyServiceAPI.custom: {
				LobbyServiceManager.CustomConnServiceData cData = _response as LobbyServiceManager.CustomConnServiceData;
				if (cData != null) {
					JSONNode node = JSON.Parse((string)cData.data);
					JSONNode details = node ["details"];
					JSONNode player = node ["player"];

					FakeLobbyLoginResponse parsedData = new FakeLobbyLoginResponse ();
					int retStatus = details ["status"] == null ? -1 : details ["status"].AsInt;

					// These overwrite the serialized values, so later proxy logins use this
					// reply's token.
					_playerID = player ["playerId"];
					_lobbyToken = details ["token"];

					FakeDataReceiveEvent.DoDataReceiveEvent ();
					_resolveResult = true;
				}
				else {
					Debug.LogError ("data is null");
				}

				break;
			}
			default:
				Debug.LogError ("Errorrorororoororroorroro");
				_resolveResult = true;
				break;
			}
		}

    void ProxyLoginSuccessListener() {
      IsProxyConnected = true;
      if (onProxyConnected != null) {
        onProxyConnected();
        onProxyConnected = null;
      }
    }

    /// <summary>
    /// Clears the connected flag, so the next DoProxyLogin runs a full connect instead of the
    /// shortcut.
    /// </summary>
    void ProxyCloseListener() {
      IsProxyConnected = false;
      if (onProxyDisconnected != null) {
        onProxyDisconnected();
        onProxyDisconnected = null;
      }
    }
  }
}
