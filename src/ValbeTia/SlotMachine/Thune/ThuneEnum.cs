// Project class (was missing): the symbol ids of the Thune room (3600), as its reel manager compares them.
namespace ValbeTia.SlotMachine.Thune
{
    public static class ThuneEnum
    {
        /// <summary>
        /// Server symbol ids: the feature symbols keep the ids of the common set (ReelManager.Icon).
        /// </summary>
        public enum Icon
        {
            WILD = 1,
            SCATTER = 2,
            JACKPOT = 5
        }
    }
}
