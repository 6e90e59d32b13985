/*
 * Ranks gift rarity as three explicit values, from Regular 0 to Epic 2.
 */
using UnityEngine;

namespace BriveMex.Lobby.Gift
{
    public enum Rarity
    {
        Regular     = 0,
        Uncommon    = 1,
        Epic        = 2
    }
}
