// Project class (was missing): win sounds of a room without win music: the line sounds of the audio manager's clip set.
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    /// <summary>
    /// A win plays one of the line clips on the win line source; bigger wins (more line wins, or
    /// a win over ten bets) take the richer clip sets lineWin2Sfx / lineWin3Sfx.
    /// </summary>
    public class WinLineCustomAudioV2 : ICustomAudioV2
    {
        protected readonly GameAudioManager audioManager;
        protected readonly SlotMachineCore slotMachine;

        public WinLineCustomAudioV2(GameAudioManager audioManager, SlotMachineCore slotMachine)
        {
            this.audioManager = audioManager;
            this.slotMachine = slotMachine;
        }

        protected AudioClip PickWinClip()
        {
            if (audioManager == null || audioManager.clip == null)
            {
                return null;
            }

            AudioClip[] clips = audioManager.clip.lineSfx;
            SpinManager spinManager = slotMachine != null ? slotMachine.spinManager : null;
            if (spinManager != null)
            {
                long totalBet = spinManager.slotdata.totalBet;
                long win = spinManager.slotdata.totalWin;
                if (totalBet > 0 && win >= totalBet * 10 && audioManager.clip.lineWin3Sfx != null && audioManager.clip.lineWin3Sfx.Length > 0)
                {
                    clips = audioManager.clip.lineWin3Sfx;
                }
                else if (totalBet > 0 && win >= totalBet * 3 && audioManager.clip.lineWin2Sfx != null && audioManager.clip.lineWin2Sfx.Length > 0)
                {
                    clips = audioManager.clip.lineWin2Sfx;
                }
            }

            if (clips == null || clips.Length == 0)
            {
                return null;
            }

            return clips[Random.Range(0, clips.Length)];
        }

        public virtual float GeneralWinSfx()
        {
            AudioClip clip = PickWinClip();
            if (clip == null)
            {
                return 0f;
            }

            return audioManager.PlaySfx(clip, audioManager.asWinLine);
        }

        public virtual float AllWinSfx()
        {
            return GeneralWinSfx();
        }

        public virtual float FiveOfAKindSfx()
        {
            if (audioManager != null && audioManager.clip != null && audioManager.clip.fiveOfAKind != null)
            {
                return audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind);
            }

            return 0f;
        }

        public virtual void StopSfx()
        {
            if (audioManager != null)
            {
                audioManager.StopWinLineSFX();
            }
        }
    }
}
