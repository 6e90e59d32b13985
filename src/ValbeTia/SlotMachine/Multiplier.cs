// Project class (was missing): the free spin panel's multiplier setting (inspector data of SM_FreeSpinControllerManager).
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The multiplier the free spin panel shows, and the object that shows it.
    /// </summary>
    [Serializable]
    public class Multiplier
    {
        public GameObject multiplierObject;
        public int value = 1;
    }
}
