// Project class (was missing): a player's own line bet list, when the operator gives one, that replaces the room's line bets.
using System;

namespace ValbeTia.SlotMachine
{
    [Serializable]
    public class PersonalizeBetLimit
    {
        public int[] lineBets = new int[0];

        public bool IsValid()
        {
            return lineBets != null && lineBets.Length > 0;
        }
    }
}
