/*
 * Names Room7400 game modes and serializable presentation kinds, with None last at 3.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Room7400
{
    public enum GameModeType
    {
        normal,
        freeGame,
        superBonus,
    }

    [Serializable]
    public enum PresentationType
    {
        SpawnFrame,
        FlyFrame,
        SwapWild,
        None
    }
}
