// Project class (was missing): room 2300's jackpot win pop-up: the common one (JackpotWinningPopUpAnimation) with the room's art from its scene.
public class Room2300JackpotWinAnimation : ValbeTia.SlotMachine.JackpotWinningPopUpAnimation
{
}
