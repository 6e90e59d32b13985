/*
 * StarBurst room on SlotMachineDragon that slides the bonus-spin object into place on
 * SpinManager.OnBonusSpin. When the object leaves, it slides down, is moved back above the reel
 * and is hidden. Win-line sounds are chosen by the exact winning line count.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Standard Pattern - 206
    /// </summary>
    public class SlotRoom206StarBurst : SlotMachineDragon, ICustomAudio
    {
        /// <summary>
        /// Bonus Spin Sfx
        /// </summary>
        public AudioClip bonusSpinSfx;

        /// <summary>
        /// nomal Line win sfx
        /// </summary>
        public AudioClip lineSfx;

        /// <summary>
        /// Line win sfx
        /// </summary>
        public AudioClip lineWin2Sfx;

        /// <summary>
        /// Line win sfx
        /// </summary>
        public AudioClip lineWin3Sfx;

        /// <summary>
        /// Paired with the removal in OnDisable so the handler only runs while the room is enabled.
        /// </summary>
        private void OnEnable()
        {
            SpinManager.OnBonusSpin += BonusSpinAnimationHandler;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            SpinManager.OnBonusSpin -= BonusSpinAnimationHandler;
        }

        private void BonusSpinAnimationHandler(GameObject obj, bool isAppearing)
        {
            if (isAppearing)
            {
                // Slides to local y 0 with an overshoot ease from wherever the object currently
                // sits.
                LeanTween.moveLocalY(obj, 0, 0.15f).setEase(LeanTweenType.easeOutBack);
            }
            else
            {
                // Slides down to y -2; on completion the object is put back at y 2.5, so the next
                // appearance drops from 2.5 to 0.
                LeanTween.moveLocalY(obj, -2, 0.15f).setOnComplete(() =>
                {
                    //reset bonus spin shape
                    obj.transform.localPosition = new Vector3(0, 2.5f, 0);
                    obj.SetActive(false);
                });
            }
        }

        public override float PlayBonusSpinSfx()
        {
            bonusSpinSfx.PlaySfx();
            return bonusSpinSfx.length;
        }

        /// <summary>
        /// Sfx will playing when win lines
        /// </summary>
        /// <param name="audioClipLength">will be use for Progressive</param>
        public void WinLineSfx(out float audioClipLength)
        {
            // Only exactly 2 lines use lineWin2Sfx here; 0 or 3 and more lines use lineWin3Sfx.
            if (spinManager.slotdata.winLineCount == 1)
            {
                audioClipLength = lineSfx.length;
                SoundManager.PlaySFX(lineSfx, false, duckingProcessType: SoundDuckingSetting.OnlyDuckMusic);
            }
            else if (spinManager.slotdata.winLineCount == 2)
            {
                audioClipLength = lineWin2Sfx.length;
                SoundManager.PlaySFX(lineWin2Sfx, false, duckingProcessType: SoundDuckingSetting.OnlyDuckMusic);
            }
            else
            {
                audioClipLength = lineWin3Sfx.length;
                SoundManager.PlaySFX(lineWin3Sfx, false, duckingProcessType: SoundDuckingSetting.OnlyDuckMusic);
            }
        }
    }

}
