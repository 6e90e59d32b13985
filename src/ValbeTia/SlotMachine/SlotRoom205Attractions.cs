/*
 * Attractions room on SlotMachineDragon that reacts to SpinManager.OnBonusSpin by fading the
 * bonus-spin sprite in with a pulse and showing a background, or fading it out and hiding both. It
 * also plays its own bonus spin clip, and chooses win-line sounds by of-a-kind count.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Standard Pattern - 205
    /// </summary>
    public class SlotRoom205Attractions : SlotMachineDragon, ICustomAudio
    {
        /// <summary>
        /// Bonus Spin Sfx
        /// </summary>
        public AudioClip bonusSpinSfx;

        /// <summary>
        /// As per its name this is bonus spin background
        /// </summary>
        public GameObject bonusSpinBackground;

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
        /// The handler is added here and removed in OnDisable, so events reach it only while the
        /// room is enabled.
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
            // A new SpriteUtility is made on each event; nothing in it is kept between calls.
            SpriteUtility spriteUtility = new SpriteUtility();
            tk2dSprite tk2dSprite = obj.GetComponent<tk2dSprite>();
            // Both branches start from this call with 0 and 0, which sets the sprite to
            // transparent before the fade that follows.
            spriteUtility.SetTransparency(tk2dSprite, 0, 0, null);

            if (isAppearing)
            {
                bonusSpinBackground.SetActive(true);
                // The target is 110% of the current scale (1 becomes 1.1), ping-ponged twice in
                // 0.15 s steps.
                Vector3 scaleSize = obj.transform.localScale * 1.1f;
                spriteUtility.SetTransparency(tk2dSprite, 1, 0.5f, null);
                LeanTween.scale(obj, scaleSize, 0.15f).setLoopPingPong(2);
            }
            else
            {
                bonusSpinBackground.SetActive(false);
                // The object is deactivated only in the completion callback of the fade, after the
                // background is already hidden.
                spriteUtility.SetTransparency(tk2dSprite, 0, 0.5f, () =>
                {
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
            // Three of a kind plays lineSfx and four plays lineWin2Sfx; any other count, including
            // 5 or 0, plays lineWin3Sfx.
            if (spinManager.slotdata.totalWinOfAKind == 3)
            {
                audioClipLength = lineSfx.length;
                SoundManager.PlaySFX(lineSfx, false, duckingProcessType: SoundDuckingSetting.OnlyDuckMusic);
            }
            else if (spinManager.slotdata.totalWinOfAKind == 4)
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
