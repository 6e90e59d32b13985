// Project class (was missing): win sounds of a room with win music: a win fades the win track in over the game music.
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    /// <summary>
    /// A win switches the win track (free spin or normal) on the WinBgmGameAudioManager and fades
    /// it in; StopSfx fades it out again. Five of a kind still plays its own sound.
    /// </summary>
    public class WinBgmCustomAudioV2 : WinLineCustomAudioV2
    {
        public WinBgmCustomAudioV2(GameAudioManager audioManager, SlotMachineCore slotMachine) : base(audioManager, slotMachine)
        {
        }

        public override float GeneralWinSfx()
        {
            WinBgmGameAudioManager winBgm = audioManager as WinBgmGameAudioManager;
            if (winBgm == null || audioManager.clip == null)
            {
                return base.GeneralWinSfx();
            }

            bool freeSpin = slotMachine != null && slotMachine.spinManager != null && slotMachine.spinManager.enterFreeSpinMode;
            AudioClip clip = freeSpin && audioManager.clip.freeWinBgm != null ? audioManager.clip.freeWinBgm : audioManager.clip.normalWinBgm;
            winBgm.ChangeWinBgm(clip, true);
            winBgm.WinBgmFadeInOut(true);
            return clip != null ? clip.length : 0f;
        }

        public override void StopSfx()
        {
            WinBgmGameAudioManager winBgm = audioManager as WinBgmGameAudioManager;
            if (winBgm != null)
            {
                winBgm.WinBgmFadeInOut(false);
            }

            base.StopSfx();
        }
    }
}
