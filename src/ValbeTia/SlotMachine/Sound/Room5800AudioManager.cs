/*
 * Room audio manager that adds a symbol channel, line-win and jackpot pop-up clips, and a randomly
 * chosen default background track to the base manager. A symbol sound starts muted, and Update
 * raises it to full volume once the line-win source stops. The base fade-out time is replaced with
 * zero.
 */
using System;
using System.Resources;
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5800AudioManager : WinBgmGameAudioManager
    {
        [Header ("Audio Source")]
        public AudioSource asSymbol;

        public AudioSource asBgm;

        public AudioClip wildAppearSfx;

        public AudioClip[] symbolSfx;

        public AudioClip[] sfxLineWin;

        public AudioClip jackpotPopUpSfx;

        [Header ("Sounds")]
        public float bgmFadeOutTime = 4f;

        private Room5800SpinManager spinManager5800;
        private bool isPlaySymbol = false;

        public override void BindSfxSources ()
        {
            base.BindSfxSources ();

            // Routes the symbol source through the same mixer group as the other sound effects.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        protected override float FadeOutTime ()
        {
            return 0f;
        }

        #region PlaySoundMethod

        public void PlayJackpotPopUp ()
        {
            // Uses the sixth entry of asMultiSource, so that array needs at least six sources.
            PlaySfx (jackpotPopUpSfx, asMultiSource[5]);
        }
        
        public void PlayLineWinSfx (int line)
        {
            // line indexes sfxLineWin directly, starting at zero.
            PlaySfx (sfxLineWin[line], asWinLine);
        }

        public void PlaySymbolSfx (int clipIndex)
        {
            isPlaySymbol = true;
            // Starts silent; Update sets the volume back to 1 after asWinLine finishes.
            asSymbol.volume = 0;
            this.asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play ();
        }
        
        public override void EnterJackpot ()
        {
            base.EnterJackpot ();
            PlaySfx (clip.enterJackpotSfx);
        }

        #endregion

        #region Background Sound Methods

        protected override void Awake ()
        {
            spinManager5800 = FindObjectOfType<Room5800SpinManager> ();
            base.Awake ();
        }

        public override void EnterDefault () //bgm
        {
            // The track is picked first, so the new choice is already in clip.defaultBgm when
            // base.EnterDefault runs.
            RandomDefault ();
            base.EnterDefault ();
        }

        protected void RandomDefault ()
        {
            // An empty array leaves clip.defaultBgm unchanged.
            if (clip.defaultBgmArray.Length == 0)
            {
                return;
            }

            // The integer form of Range excludes its upper bound, so with 3 tracks the index is 0,
            // 1 or 2.
            clip.defaultBgm = clip.defaultBgmArray[UnityEngine.Random.Range (0, clip.defaultBgmArray.Length)];
        }

        protected override void Update ()
        {
            if (isPlaySymbol && !asWinLine.isPlaying)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1;
            }

            base.Update ();
        }
        
        #endregion
    }
}
