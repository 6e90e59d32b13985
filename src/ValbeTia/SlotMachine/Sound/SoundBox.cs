/*
 * Holds the audio clips for the lobby, jackpot panel and bonus rooms in one component that derives
 * from UtilityBox.Singleton. The clips are grouped into nested classes marked Serializable, so
 * Unity shows and saves each group as a foldout in the Inspector. PlayMusic is a static helper
 * that starts a clip through SoundManager.
 */
using UnityEngine;


namespace ValbeTia.SlotMachine.Sound
{
    public class SoundBox : UtilityBox.Singleton<SoundBox>
    {
        [System.Serializable]
        public class LobbySound
        {
            public AudioClip menuSound;
            public AudioClip selectRoomSound;
            public AudioClip swipeRoomSfx;
            public AudioClip loading;
            public AudioClip btn01;
            public AudioClip btn02;
            public AudioClip btn04;
            public AudioClip quitSfx;
            public AudioClip sound01;
            public AudioClip sound02;
        }

        [System.Serializable]
        public class JackpotPanelSFX
        {
            public AudioClip jackpotSlideInSfx;
            public AudioClip jackpotSlideOutSfx;
            public AudioClip jackpotTabSfx;
            public AudioClip jackpotCoinLoop;
            public AudioClip jackpotDangSfx;
        }
        [System.Serializable]
        public class CustomBonusSFX
        {
            public AudioClip coinUp;
            public AudioClip coinEnd;
            public AudioClip coinLoop;

            public AudioClip room104ChopSfx;
            
            public AudioClip room100IntroSfx;

            /// <summary>
            /// Arrays let a room hold several clips; their number and order come from the
            /// Inspector.
            /// </summary>
            public AudioClip[] room202BonusSfx;

            public AudioClip[] room205Bonus;

            public AudioClip[] room206BonusSfx;

            public AudioClip bonusSpinSfx;
        }

        public LobbySound lobbySound;
        public JackpotPanelSFX jackpotPanelSfx;
        public CustomBonusSFX customBonusSfx;

        public AudioClip bigWinBgm;
        public AudioClip[] reelClimaxSequences;
        public AudioClip reelClimaxStopReelSfx;

        /// <summary>
        /// After SoundManager.Play, whatever source SoundManager reports as current gets a
        /// spatialBlend of 0, which in Unity makes it fully 2D so its volume does not depend on
        /// where the listener is.
        /// </summary>
        public static void PlayMusic(AudioClip ac)
        {
            SoundManager.Play(ac, true, null);
            SoundManager.GetCurrentAudioSource().spatialBlend = 0;
        }
    }
}
