// Project class (was missing): the flip-three jackpot game: the player flips pieces until three of one jackpot show; the server's jackpot is the one completed.
namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Each flip shows the next tier of the reveal order (JackpotGameManagerV2.JackpotHandler) and
    /// fills its slot on the progression bar; the flip that completes the won tier ends the game.
    /// The flow is JackpotGameManagerV2's; the rooms set the pieces and their animations.
    /// </summary>
    public class FlipThreeJackpotGame : JackpotGameManagerV2
    {
    }
}
