/*
 * Plays voice-over clips by category and limits how often each category can speak. Awake reads
 * each configured clip's length from the audio controller. The win checks read the
 * SlotDataController cached by OnReceiveSpinResult, and ProcessNoWinVO does nothing until one is
 * cached. PlayVO applies three gates in order: post-play dormancy, a skip counter, and a
 * one-at-a-time flag. It then plays a random clip of the category and keeps the flag set for that
 * clip's length.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ValbeTia.SlotMachine.UnityUI.Audio {
    public class SlotMachineVoiceOverController : MonoBehaviour {
        public enum VOCategory {GameIntro, NoWin, SmallWin}

        [SerializeField] private SlotMachineAudioController audioController;
        [SerializeField] private List<CategoryProperties> categoryPropertieses;
        [SerializeField] private float bigWinThreshold = 15f;

        private SlotDataController sdc;
        private bool isPlayingVO;
        private void Awake() {
            // The dormant mark is set inside the clip loop, so a category with no clip entries is
            // never marked dormant here. If Awake runs while Time.time is still 0, the mark reads
            // as never played.
            for(int i = 0; i < categoryPropertieses.Count; i++) {
                for(int j = 0; j < categoryPropertieses[i].clipPropertieses.Length; j++) {
                    AudioClip[] clips = audioController.GetAudioClips(AudioEntity.VoiceOver, categoryPropertieses[i].clipPropertieses[j].key);
                    if(categoryPropertieses[i].setDormantOnInitial) {
                        categoryPropertieses[i].lastPlayedTime = Time.time;
                    }
                    // Only the first returned clip's length is used; a key with no clips keeps a
                    // duration of 0, so the playing flag clears almost at once.
                    if(clips != null && clips.Length > 0) {
                        categoryPropertieses[i].clipPropertieses[j].duration = clips[0].length;
                    }
                }
            }
        }

        public void OnReceiveSpinResult(object[] parameters) {
            sdc = (SlotDataController)parameters[0];
        }

        public void ProcessWinRelatedVO() {
            // Any win resets the NoWin skip counter, even a big win that plays nothing here, so
            // the NoWin count starts over after every win.
            if(sdc.TotalWin != 0) {
                if(sdc.WinRatio < bigWinThreshold) {
                    PlayVO(VOCategory.SmallWin);
                }
                CategoryProperties props = GetCategoryProperties(VOCategory.NoWin);
                if(props != null) {
                    props.triggeredCount = 0;
                }
            }
        }

        public void ProcessNoWinVO() {
            if(sdc == null) {
                return;
            }
            if(sdc.TotalWin == 0) {
                PlayVO(VOCategory.NoWin);
            }
        }

        public void PlaySmallWinVO() {
            PlayVO(VOCategory.SmallWin);
        }

        public void PlayNoWinVO() {
            PlayVO(VOCategory.NoWin);
        }

        public void PlayGameIntroVO() {
            PlayVO(VOCategory.GameIntro);
        }

        // last played time mark check
        public void PlayVO(VOCategory category) {
            if(IsCategoryUnderDormant(category)) {
                return;
            }

            CategoryProperties props = GetCategoryProperties(category);

            // One call restriction check
            if(props.calledTriggerCount != 0 && props.triggeredCount < props.calledTriggerCount) {
                props.triggeredCount++;
                return;
            }

            if(isPlayingVO) { // mutex on multiple calls
                return;
            }
            CategoryProperties.ClipProperties clipProps = props.GetRandomClipProperties();
            PlayVO(clipProps.key);
            props.triggeredCount = 0;
            props.lastPlayedTime = Time.time;
            isPlayingVO = true;
            // The flag stays set for the chosen clip's duration from Awake, blocking every
            // category until the coroutine clears it.
            StartCoroutine(ResetPlayingVOCondition(clipProps.duration));
        }

        private System.Collections.IEnumerator ResetPlayingVOCondition(float duration) {
            yield return new WaitForSeconds(duration);
            isPlayingVO = false;
        }

        private bool IsCategoryUnderDormant(VOCategory category) {
            CategoryProperties props = GetCategoryProperties(category);
            // A lastPlayedTime of 0 means never played. Otherwise, a clip played at 10 with
            // postPlayDormantDuration 5 keeps the category dormant until time 15.
            if(props.lastPlayedTime == 0) {
                return false;
            }
            return Time.time - props.lastPlayedTime < props.postPlayDormantDuration;
        }

        private void PlayVO(string key) {
            audioController.PlayAudio(AudioEntity.VoiceOver, key, 1f, false, false);
        }

        private CategoryProperties GetCategoryProperties(VOCategory category) {
            // Returns the first entry whose category matches, or null when none is configured.
            return categoryPropertieses.Find(x => x.category == category);
        }

        [System.Serializable]
        public class CategoryProperties {
            public VOCategory category;
            public ClipProperties[] clipPropertieses;
            public bool setDormantOnInitial;
            public float postPlayDormantDuration;

            // One call protection
            public int calledTriggerCount;
            /// <summary>
            /// Runtime state, hidden in the inspector: the time of the last play and the number of
            /// calls skipped since the last play or win.
            /// </summary>
            [HideInInspector] public float lastPlayedTime;
            [HideInInspector] public int triggeredCount;

            [HideInInspector] public float clipDuration;

            public ClipProperties GetRandomClipProperties() {
                // Random.Range with int arguments excludes the upper bound, so each clip entry has
                // an equal chance.
                return clipPropertieses[Random.Range(0, clipPropertieses.Length)];
            }

            [System.Serializable]
            public class ClipProperties {
                public string key;
                [HideInInspector] public float duration;
            }
        }

    }
}
