/*
 * Keeps one shared connection to the mini-game hub through a VMProxyConnManager and tracks whether
 * it is open. ConnectProxy either reuses an open connection, running the success path at once, or
 * registers teardown on logout and critical errors, configures the proxy, and starts connecting.
 * The proxy's login and close listeners update IsProxyConnected, dispatch the proxyOpen and
 * proxyClose lobby events, and run the one-shot callbacks. The hub URL and name in the
 * LobbyServiceManager's service data, and the lobby token and operator id, must be set before
 * ConnectProxy runs.
 */
using System;
using UnityEngine;
using BriveMex.Network;

namespace BriveMex.Network
{
    public class LobbyProxyConnManager
    {
        /// <summary>
        /// Set to true only by the login listener, and to false by the close listener or by a
        /// forced reconnect in ConnectProxy.
        /// </summary>
        public bool IsProxyConnected { get; internal set; } = false;
        
        public static LobbyProxyConnManager Instance = new LobbyProxyConnManager();
        
        /// <summary>
        /// One-shot callbacks. Each is cleared after it runs, and each ConnectProxy call replaces
        /// whatever was stored, even with null.
        /// </summary>
        private Action onProxyConnected = null;
        private Action onProxyDisconnected = null;
        VMProxyConnManager proxyCManager = new VMProxyConnManager();

        public void ConnectProxy(bool _isForceReconnect = false, Action _onConnected = null, 
            Action _onDisconnected = null)
        {
            // A forced reconnect tears down the live connection and marks it closed, so the else
            // branch below builds a fresh one.
            if (IsProxyConnected && _isForceReconnect)
            {
                ResetProxy();
                IsProxyConnected = false;
            }

            onProxyConnected = _onConnected;
            onProxyDisconnected = _onDisconnected;

            // The connection is already open, so the success path runs straight away: proxyOpen is
            // dispatched again and _onConnected runs at once.
            if (IsProxyConnected)
            {
                ProxyLoginSuccessListener();
            }
            else
            {
                // A logout or critical error tears the proxy down through ResetProxy.
                ValbeTiaGameManager.mLobbyEventDispatcherHandler.RegisterEvent
                (
                    LobbyEventType.logout,
                    ResetProxy
                );

                ValbeTiaGameManager.mLobbyEventDispatcherHandler.RegisterEvent
                (
                    LobbyEventType.errorCritical,
                    ResetProxy
                );
                
                // Reads the lobby token, the operator id and the hub URL and name, so login and
                // service data must be populated before this call.
                proxyCManager.setTicket(Singleton<ValbeTiaGameManager>.Instance.lobbyServiceToken);
                proxyCManager.setLoginInfo
                (
                    (int)Configuration.ClientPlatform, 
                    Singleton<ValbeTiaGameManager>.Instance.loginData.operatorId
                );
                proxyCManager.init
                (
                    Singleton<LobbyServiceManager>.Instance.serviceData.miniGameHubUrl, 
                    Singleton<LobbyServiceManager>.Instance.serviceData.miniGameHubName
                );
                proxyCManager.addLoginListener(ProxyLoginSuccessListener);
                proxyCManager.addCloseListener(ProxyCloseListener);
                proxyCManager.startConnect();
            }
        }

        public void ResetProxy()
        {
            // Does nothing unless a connection has reported login. It also leaves IsProxyConnected
            // unchanged; ConnectProxy clears that flag itself after calling here.
            if (IsProxyConnected)
            {
                ValbeTiaGameManager.mLobbyEventDispatcherHandler.RemoveEventListener
                (
                    LobbyEventType.logout,
                    ResetProxy
                );

                ValbeTiaGameManager.mLobbyEventDispatcherHandler.RemoveEventListener
                (
                    LobbyEventType.errorCritical,
                    ResetProxy
                );
                
                proxyCManager.EndConnect();
            }
        }

        private void ProxyLoginSuccessListener()
        {
            IsProxyConnected = true;
            ValbeTiaGameManager.mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.proxyOpen);

            // Runs at most once per ConnectProxy call, because the reference is cleared right
            // after.
            if (onProxyConnected != null)
            {
                onProxyConnected();
                onProxyConnected = null;
            }
        }

        private void ProxyCloseListener()
        {
            IsProxyConnected = false;
            ValbeTiaGameManager.mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.proxyClose);

            if (onProxyDisconnected != null)
            {
                onProxyDisconnected();
                onProxyDisconnected = null;
            }
        }


    }
}
