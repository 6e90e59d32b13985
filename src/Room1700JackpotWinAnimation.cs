// Project class (was missing): room 1700's jackpot win pop-up: the common one (JackpotWinningPopUpAnimation) with the room's art from its scene.
public class Room1700JackpotWinAnimation : ValbeTia.SlotMachine.JackpotWinningPopUpAnimation
{
}
