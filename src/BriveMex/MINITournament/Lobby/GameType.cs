/*
 * Names three lobby game kinds, numbered implicitly from typeDefault 0.
 */
using UnityEngine;

namespace BriveMex.MINITournament.Lobby
{
    public enum GameType
    {
        typeDefault,
        typeDev,
        typeTournament,
    }
}
