// Project class (was missing): plays the baccarat sound effects at the volume kept by the game settings.
using System.Collections;
using CybeTra.Game;
using UnityEngine;

namespace CybeTra.Sound
{
    /// <summary>
    /// One clip per cue. Every cue plays on its own AudioSource, removed when the clip ends, so
    /// sounds never cut each other off, at the effects volume (Baccarat_VolumeController).
    /// </summary>
    public class Baccarat_SfxController : Baccarat_VolumeController
    {
        /// <summary>
        /// Each cue method below plays one of these clips; a clip left empty in the inspector makes
        /// that cue silent.
        /// </summary>
        [Header("Buttons")]
        [SerializeField] private AudioClip popUpClip;
        [SerializeField] private AudioClip closePopUpClip;
        [SerializeField] private AudioClip emptyBtnClip;
        [SerializeField] private AudioClip lobbyBtnClip;
        [SerializeField] private AudioClip backBtnClip;
        [SerializeField] private AudioClip settingBtnClip;
        [SerializeField] private AudioClip menuBtnClip;
        [SerializeField] private AudioClip menuOptionClip;
        [SerializeField] private AudioClip chatBtnClip;
        [SerializeField] private AudioClip languageBtnClip;
        [SerializeField] private AudioClip musicBtnClip;
        [SerializeField] private AudioClip sfxBtnClip;
        [SerializeField] private AudioClip placeBetBtnClip;
        [SerializeField] private AudioClip openMoreTableClip;
        [SerializeField] private AudioClip closeMoreTableClip;
        [SerializeField] private AudioClip roadMapOpenClip;
        [SerializeField] private AudioClip roadMapCloseClip;
        [SerializeField] private AudioClip scoreboardUpClip;
        [SerializeField] private AudioClip scoreboardDownClip;

        [Header("Table")]
        [SerializeField] private AudioClip sitClip;
        [SerializeField] private AudioClip standingPlayerClip;
        [SerializeField] private AudioClip winClip;
        [SerializeField] private AudioClip winLeaderClip;

        [Header("Voice")]
        [SerializeField] private AudioClip welcomeClip;
        [SerializeField] private AudioClip youWinClip;
        [SerializeField] private AudioClip placeYourBetClip;
        [SerializeField] private AudioClip noMoreBetClip;

        /// <summary>
        /// The base class reads the stored volume through this hook; here it is the sfx volume of
        /// GameImpl.
        /// </summary>
        protected override float SavedVolume(GameImpl gameImpl)
        {
            return gameImpl.sfxVolume;
        }

        /// <summary>
        /// The base class's matching hook for saving; it writes through GameImpl.SetSfxVolume.
        /// </summary>
        protected override void SaveVolume(GameImpl gameImpl, float value)
        {
            gameImpl.SetSfxVolume(value);
        }

        public float GetSfxVolume()
        {
            // volume is the base class's current level, the same value Play and PlayClip use.
            return volume;
        }

        public void SetSfxVolume(float value)
        {
            // Goes through the base class's ChangeVolume rather than setting volume directly.
            ChangeVolume(value);
        }

        /// <summary>
        /// True while effects are audible.
        /// </summary>
        public bool SoundCondition()
        {
            // The same test as in Play: at 0, no cue plays.
            return volume > 0;
        }

        public void PlayPopUp() => Play(popUpClip);
        public void PlayClosePopUp() => Play(closePopUpClip);
        public void PlayEmptyBtn() => Play(emptyBtnClip);
        public void PlayLobbyBtn() => Play(lobbyBtnClip);
        public void PlayBackBtn() => Play(backBtnClip);
        public void PlaySettingBtn() => Play(settingBtnClip);
        public void PlayMenuBtn() => Play(menuBtnClip);
        public void PlayMenuOption() => Play(menuOptionClip);
        public void PlayChatBtn() => Play(chatBtnClip);
        public void PlayLanguageBtn() => Play(languageBtnClip);
        public void PlayMusicBtn() => Play(musicBtnClip);
        public void PlaySfxBtn() => Play(sfxBtnClip);
        public void PlayPlaceBetBtn() => Play(placeBetBtnClip);
        public void PlayOpenMoreTable() => Play(openMoreTableClip);
        public void PlayCloseMoreTable() => Play(closeMoreTableClip);
        public void PlayRoadMapOpen() => Play(roadMapOpenClip);
        public void PlayRoadMapClose() => Play(roadMapCloseClip);
        public void PlayScoreboardUp() => Play(scoreboardUpClip);
        public void PlayScoreboardDown() => Play(scoreboardDownClip);
        public void PlaySit() => Play(sitClip);
        public void PlayStandingPlayer() => Play(standingPlayerClip);
        public void PlayWin() => Play(winClip);
        public void PlayWinLeader() => Play(winLeaderClip);
        public void Welcome() => Play(welcomeClip);
        public void YouWin() => Play(youWinClip);
        public void PlaceYourBet() => Play(placeYourBetClip);
        public void NoMoreBet() => Play(noMoreBetClip);

        private void Play(AudioClip clip)
        {
            // Nothing to play while muted, without a clip, or while the object is inactive
            // (a coroutine can't start there).
            if (clip == null || volume <= 0 || !gameObject.activeInHierarchy)
            {
                return;
            }
            // Played through a coroutine, so the source can be removed once the clip has run.
            StartCoroutine(PlayClip(clip));
        }

        private IEnumerator PlayClip(AudioClip clip)
        {
            // A new AudioSource for every call lets cues overlap. The volume is copied when the
            // cue starts, so a later volume change affects only cues started after it.
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            // WaitForSeconds counts scaled time, so the removal follows Time.timeScale.
            yield return new WaitForSeconds(clip.length);
            Destroy(source);
        }
    }
}
