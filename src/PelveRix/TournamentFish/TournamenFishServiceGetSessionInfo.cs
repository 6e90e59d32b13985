/*
 * Builds the request address for a lobby session-info call for one game. The caller sets BaseUrl
 * and GameCode before GetUrl runs, and the lobby token is read at the moment the address is built.
 */
using SimpleJSON;
using System;
using UnityEngine;
using ValbeTia.Utils;
using BriveMex;
using BriveMex.Network;

namespace PelveRix.TournamentFish
{
    public class TournamenFishServiceGetSessionInfo : LobbyServiceManager.CustomConnectionService
    {
        #region Local Field

        private string baseUrl = string.Empty;

        private string gameCode = string.Empty;

        #endregion /Local Field

        #region Public Getter/Setter

        public string BaseUrl
        {
            get
            {
                return baseUrl;
            }

            set
            {
                baseUrl = value;
            }
        }

        public string GameCode
        {
            get
            {
                return gameCode;
            }

            set
            {
                gameCode = value;
            }
        }

        #endregion /Public Getter/Setter

        #region CustomConnectionService

        public override string GetUrl()
        {
            // With base "B", token "T" and game code "G" this yields
            // "B/Lobby/CurrentSessionInfoLite?lsToken=T&gameCode=G".
            return baseUrl + "/Lobby/CurrentSessionInfoLite?" +
            "lsToken=" + ValbeTiaGameManager.Instance.lobbyServiceToken +
            "&gameCode=" + gameCode;
        }

        #endregion /CustomConnectionService
    }

    /// <summary>
    /// Serializable data holder whose fields start at Goal 50000, Current 1 and Balance 0 unless
    /// loaded values replace them.
    /// </summary>
    [Serializable]
    public class Progress
    {
        public int Goal = 50000;
        public int Current = 1;
        public int Balance;
    }
}
