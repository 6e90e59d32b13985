/*
 * Serializable holder for a ticket balance and current/goal progress, which default to 25000 of
 * 50000.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Language;
using static BriveMex.Network.LobbyServiceManager;
using SimpleJSON;
using BriveMex.Network;
using BestHTTP;

namespace PelveRix.TournamentSpin
{
    [Serializable]
    public class Progress
    {
        public int Balance;
        public int Current = 25000;
        public int Goal = 50000;
    }
}
