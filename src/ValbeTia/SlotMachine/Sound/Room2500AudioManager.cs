/*
 * Holds this room's wild, bonus and per-bet-value clips, and stops the background music when the
 * bonus ends.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room2500AudioManager : GameAudioManager
    {
        public AudioClip wildAnimSfx;
        public AudioClip bonusAnimSfx;
        public AudioClip[] betvalueSfx;

        public void ExitBonus()
        {
            baseAudio.asBGM.Stop();
        }
    }
}
