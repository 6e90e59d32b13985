// Project class (was missing): the local player's own seat at the bottom of the landscape view.
namespace CybeTra.Game
{
    public class Landscape_BottomSeatView : Baccarat_SeatBase
    {
        public int seatId;

        public void ActiveSeat(int playerId, string userName, double credit, string avatarLink, string nickname, string message, bool isMe, int biggestWin, int biggestWinStreak, float biggestWinRate, int winStreak, int seatId, string joinDate, string currency, string displayId)
        {
            this.seatId = seatId;
            Fill(playerId, userName, credit, avatarLink, nickname, message, isMe, biggestWin, biggestWinStreak, biggestWinRate, winStreak, joinDate, currency, displayId);
        }
    }
}
