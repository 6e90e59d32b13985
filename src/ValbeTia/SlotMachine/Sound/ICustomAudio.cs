// Project class (was missing): a fruit-server room that plays its own win line sound.
namespace ValbeTia.SlotMachine.Sound
{
    public interface ICustomAudio
    {
        /// <summary>
        /// Plays the room's win line sound and gives its length.
        /// </summary>
        void WinLineSfx(out float audioClipLength);
    }
}
