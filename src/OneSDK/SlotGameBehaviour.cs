// Project class (was missing): base of the slot UI components that react to the game session's news.
using System.Collections.Generic;
using OneSDK.Slot;

namespace OneSDK
{
    /// <summary>
    /// A slot-game component with hooks for what the session reports: the player's login info,
    /// the jackpot pools and the jackpot winner lists. Each hook does nothing unless overridden.
    /// </summary>
    public class SlotGameBehaviour : GameBehaviour
    {
        public virtual void OnLoginInfoReady(string username, double balance)
        {
        }

        public virtual void OnJackpotStatus(bool isAvailable, BriveMex.JackpotData jackpotData)
        {
        }

        public virtual void OnJackpotWinnerReceived(List<JackpotWinnerData> grandWinnerList, List<JackpotWinnerData> majorWinnerList, List<JackpotWinnerData> minorWinnerList, List<JackpotWinnerData> miniWinnerList)
        {
        }
    }
}
