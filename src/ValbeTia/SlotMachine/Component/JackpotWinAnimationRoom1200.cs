// Project class (was missing): room 1200's jackpot win pop-up: the common one (JackpotWinningPopUpAnimation) with the room's art from its scene.
namespace ValbeTia.SlotMachine.Component
{
    public class JackpotWinAnimationRoom1200 : JackpotWinningPopUpAnimation
    {
    }
}
