// Project class (was missing): the landscape chips on the bet areas.
namespace CybeTra.Game
{
    /// <summary>
    /// total (the seat's running total), highWinStreak and the top flag decorate the chips; the
    /// last flag of Check* marks the local player's own echo.
    /// </summary>
    public class Landscape_ChipsView : Baccarat_ChipsBase
    {
        public void CheckBankerBet(int seatId, int amount, bool isMe, bool isTop, int total, bool highWinStreak, bool mine) => AddChips(0, seatId, amount, isMe, isTop, mine);
        public void CheckPlayerBet(int seatId, int amount, bool isMe, bool isTop, int total, bool highWinStreak, bool mine) => AddChips(1, seatId, amount, isMe, isTop, mine);
        public void CheckTieBet(int seatId, int amount, bool isMe, bool isTop, int total, bool highWinStreak, bool mine) => AddChips(2, seatId, amount, isMe, isTop, mine);
        public void CheckPPBet(int seatId, int amount, bool isMe, bool isTop, int total, bool highWinStreak, bool mine) => AddChips(3, seatId, amount, isMe, isTop, mine);
        public void CheckBPBet(int seatId, int amount, bool isMe, bool isTop, int total, bool highWinStreak, bool mine) => AddChips(4, seatId, amount, isMe, isTop, mine);

        public void UndoBankerBet(int seatId, int amount, bool isMe, bool isTop, int total, bool highWinStreak) => RemoveChips(0, seatId, amount, isMe);
        public void UndoPlayerBet(int seatId, int amount, bool isMe, bool isTop, int total, bool highWinStreak) => RemoveChips(1, seatId, amount, isMe);
        public void UndoTieBet(int seatId, int amount, bool isMe, bool isTop, int total, bool highWinStreak) => RemoveChips(2, seatId, amount, isMe);
        public void UndoPlayerPairBet(int seatId, int amount, bool isMe, bool isTop, int total, bool highWinStreak) => RemoveChips(3, seatId, amount, isMe);
        public void UndoBankerPairBet(int seatId, int amount, bool isMe, bool isTop, int total, bool highWinStreak) => RemoveChips(4, seatId, amount, isMe);
    }
}
