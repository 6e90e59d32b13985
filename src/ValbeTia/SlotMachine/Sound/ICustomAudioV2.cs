// Project class (was missing): the win sounds of a P-server room (general win, all wins, five of a kind), got through ISupportCustomAudioV2.
namespace ValbeTia.SlotMachine.Sound
{
    public interface ICustomAudioV2
    {
        /// <summary>
        /// Plays the sound of the win shown now; returns how long it lasts.
        /// </summary>
        float GeneralWinSfx();

        /// <summary>
        /// Plays the sound of all wins shown together; returns how long it lasts.
        /// </summary>
        float AllWinSfx();

        float FiveOfAKindSfx();

        void StopSfx();
    }
}
