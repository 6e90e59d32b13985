/*
 * Declares a display kind for mobile or big-screen layouts and a generic debug-string contract.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using BriveMex.Network;

namespace BriveMex.MINITournament
{
    public enum DisplayType
    {
        undefined,
        mobile,
        bigScreen
    }

    public interface ITournamentDebuggable<T>
    {
        string GetDebugString(T _request);
    }
}
