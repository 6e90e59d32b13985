/*
 * Lobby audio manager that plays keyed sound effects from an inspector list and picks the
 * background track at random from a clip set. Theme-dependent bgm is bound only on the default
 * theme or when theme priority is off; otherwise a caller supplies clips through SetupAndPlayBGM.
 * The daily quest and custom bgm calls swap the bgm source's clip and can later go back to the
 * randomly chosen lobby track.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace BriveMex
{
    public class NewAppLobbySoundController : AudioManager
    {
        [System.Serializable]
        public class AudioClipProperties
        {
            /// <summary>
            /// Lookup key; when keys repeat, the first matching entry wins.
            /// </summary>
            public string key;
            public AudioClip clip;
        }

        [Header("Audio Source")]
        [SerializeField] private AudioSource[] asMultiSource;

        [Space(5f)]
        [Header("Audio clip collection")]
        [SerializeField] private AudioClipProperties[] audioClips;

        [Header("Bgm")]
        [SerializeField] private bool isPriorityThemeBgm = true;
        [SerializeField] private AudioClip[] clipBgm;
        private int bgmIndex = -1;

        [Header("Gift Sfx")]
        [SerializeField] private AudioClip dailyQuestbgm;

        public void PlayAudio(string _key)
        {
            // Plays the clip of the first entry whose key matches exactly, case-sensitive.
            PlaySfx(GetSfxClip(_key).clip);
        }

        public void ReplaceAudioClip(string _key, AudioClip _clip)
        {
            if (HasKey(_key))
            {
                // Changes the clip on the stored entry itself, so every later PlayAudio with this
                // key uses the new clip.
                GetSfxClip(_key).clip = _clip;
            }
            else
            {
                Debug.LogWarningFormat("The target {0} clip not found in audio properties", _key);
            }
        }

        public AudioClipProperties GetSfxClip(string key)
        {
            for (int i = 0; i < audioClips.Length; i++)
            {
                if (audioClips[i].key == key)
                {
                    return audioClips[i];
                }
            }

            // Null means no entry has this key.
            return null;
        }

        public bool HasKey(string key)
        {
            for (int i = 0; i < audioClips.Length; i++)
            {
                if (audioClips[i].key == key)
                {
                    return true;
                }
            }

            return false;
        }

        public void SetupAndPlayBGM(params AudioClip[] clips)
        {
            SetupBgm(clips);
            PlayBgm();
        }

        public override void BindBGMSources()
        {
            baseAudio.asBGM.outputAudioMixerGroup = baseAudio.mixerGroupBGM;
            // Theme id "0" always gets the lobby set; any other theme gets it only when
            // isPriorityThemeBgm is false.
            if (Singleton<ValbeTiaGameManager>.Instance.CurrentThemeId == "0" ||
                !isPriorityThemeBgm)
            {
                SetupBgm(clipBgm);
                PlayBgm();
            }
        }

        public override void BindSfxSources()
        {
            baseAudio.asSfx.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void PlayDailyQuestBgm(bool isPlay = true)
        {
            if (isPlay)
            {
                baseAudio.asBGM.clip = dailyQuestbgm;
            }
            else
            {
                // Going back needs SetupBgm to have picked a track, since bgmIndex stays -1 until
                // then.
                baseAudio.asBGM.clip = clipBgm[bgmIndex];
            }
            baseAudio.asBGM.Play();
        }

        /// <summary>
        /// Plays the given clip as background music, or goes back to the last picked lobby track.
        /// </summary>
        public void PlayCustomBgm(bool isPlay, AudioClip clip)
        {
            baseAudio.asBGM.clip = isPlay ? clip : clipBgm[bgmIndex];
            baseAudio.asBGM.Play();
        }

        private void SetupBgm(params AudioClip[] clips)
        {
            // An empty clip array leaves clipBgm as it was; with no clips, the earlier
            // track and bgmIndex stay as they were.
            if (clips.Length <= 0)
            {
                Debug.Log("there is none bgm music set");
                return;
            }

            clipBgm = clips;

            // The int overload excludes the upper bound, so three clips give an index of 0, 1 or
            // 2.
            bgmIndex = Random.Range(0, clipBgm.Length);
            baseAudio.asBGM.clip = clipBgm[bgmIndex];
        }

        private void PlayBgm()
        {
            baseAudio.asBGM.Play();
        }

        public AudioSource GetAudioSource(int index)
        {
            return asMultiSource[index];
        }
    }
}
