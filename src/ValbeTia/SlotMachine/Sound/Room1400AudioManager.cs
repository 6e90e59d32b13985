/*
 * Adds a mega big win clip, played on the inherited asBigWin source, and a high-pay symbol clip
 * with its own source; each method sets the clip and then restarts playback.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room1400AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource ashighpay1;

        public AudioClip megaBigWin;

        public AudioClip highpay1;

        public void MegaBigWinSfx()
        {
            this.asBigWin.clip = this.megaBigWin;
            this.asBigWin.Play();
        }

        public void HighPay1Sfx()
        {
            this.ashighpay1.clip = this.highpay1;
            this.ashighpay1.Play();
        }
    }
}
