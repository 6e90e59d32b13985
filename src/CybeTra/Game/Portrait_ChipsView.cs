// Project class (was missing): the portrait chips on the bet areas (drawn from the server's bet events only).
namespace CybeTra.Game
{
    public class Portrait_ChipsView : Baccarat_ChipsBase
    {
        /// <summary>
        /// The first argument of AddChips and RemoveChips is the bet area, in the same order as the
        /// seat's bets: 0 banker, 1 player, 2 tie, 3 player pair, 4 banker pair. Each bet method
        /// passes seatId, amount, isMe and isTop on to AddChips.
        /// </summary>
        public void CheckBankerBet(int seatId, int amount, bool isMe, bool isTop, int total) => AddChips(0, seatId, amount, isMe, isTop, false);
        public void CheckPlayerBet(int seatId, int amount, bool isMe, bool isTop, int total) => AddChips(1, seatId, amount, isMe, isTop, false);
        public void CheckTieBet(int seatId, int amount, bool isMe, bool isTop, int total) => AddChips(2, seatId, amount, isMe, isTop, false);
        public void CheckPPBet(int seatId, int amount, bool isMe, bool isTop, int total) => AddChips(3, seatId, amount, isMe, isTop, false);
        public void CheckBPBet(int seatId, int amount, bool isMe, bool isTop, int total) => AddChips(4, seatId, amount, isMe, isTop, false);

        /// <summary>
        /// The undo methods keep the same parameter list as the bet methods, but only the area,
        /// seatId and amount reach RemoveChips.
        /// </summary>
        public void UndoBankerBet(int seatId, int amount, bool isMe, bool isTop, int total) => RemoveChips(0, seatId, amount, false);
        public void UndoPlayerBet(int seatId, int amount, bool isMe, bool isTop, int total) => RemoveChips(1, seatId, amount, false);
        public void UndoTieBet(int seatId, int amount, bool isMe, bool isTop, int total) => RemoveChips(2, seatId, amount, false);
        public void UndoPlayerPairBet(int seatId, int amount, bool isMe, bool isTop, int total) => RemoveChips(3, seatId, amount, false);
        public void UndoBankerPairBet(int seatId, int amount, bool isMe, bool isTop, int total) => RemoveChips(4, seatId, amount, false);
    }
}
