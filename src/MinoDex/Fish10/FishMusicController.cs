/*
 * Plays looping background music on one AudioSource and temporary mini-game tracks on a second
 * AudioSource added in Awake. During an overlap the main source is not stopped; its volume is set
 * to 0, so it keeps its playback position. Only the component that started an overlap can end it
 * through ResumeBGM. The stored volume is the level given to whichever source is currently
 * audible. PlaySwitchMusic runs as a coroutine: it plays a one-shot clip and then the clip chosen
 * by SetBgm.
 */
using System.Collections;
using UnityEngine;

namespace MinoDex.Fish10
{
    public class FishMusicController : MonoBehaviour
    {
        [SerializeField]
        private AudioClip[] bgm;
        [SerializeField]
        private AudioClip switchBgm;
        [SerializeField]
        private AudioClip chaishenBGM;
        [SerializeField]
        private AudioClip rouletteGameBgm;
        [SerializeField]
        private AudioClip envelopeGameBgm;

        // ==== data ====
        private AudioSource source;

        /// <summary>
        /// Carries the looping mini-game track while overlapped is true.
        /// </summary>
        private AudioSource overlapSource;

        /// <summary>
        /// Last volume passed to ApplyVolume. A value of 0 makes an overlap start no clip.
        /// </summary>
        private float volume;

        private bool overlapped;

        private int musicId;

        /// <summary>
        /// The requester recorded by the first overlap. A ResumeBGM call from any other component
        /// is ignored.
        /// </summary>
        private MonoBehaviour overlapRequester;

        // ==== methods ====
        private void Awake()
        {
            this.source = this.gameObject.AddComponent<AudioSource>();
            this.overlapSource = this.gameObject.AddComponent<AudioSource>();
        }

        public void ApplyVolume(float vol)
        {
            this.volume = vol;

            // While overlapped, the main source is kept at 0, so a volume change goes only to the
            // overlap source.
            var source = this.overlapped ? this.overlapSource : this.source;

            if (source == null) { return; }

            source.volume = vol;
        }

        private void PlayMusic(AudioClip a)
        {
            // If the same clip is already assigned, nothing restarts, so repeated calls leave
            // playback where it is.
            if (this.source.clip != a)
            {
                this.source.clip = a;
                this.source.ignoreListenerVolume = true;

                // handle overlapping
                if (!this.overlapped)
                {
                    // While an overlap is active, the new clip starts with the volume it already
                    // has (0 after OverlapBGM), so it stays silent underneath.
                    this.source.volume = this.volume;
                }

                this.source.loop = true;
                this.source.Play();
            }
        }

        // swtich game music when entering or leaving scene
        public IEnumerator PlaySwitchMusic()
        {
            this.source.clip = this.switchBgm;
            this.source.ignoreListenerVolume = true;
            this.source.volume = this.volume;
            this.source.loop = false;
            this.source.Play();
            // Yields once per frame until the one-shot clip finishes. PlayBgm then sees a
            // different clip on the source and starts the chosen track.
            while (this.source.isPlaying)
            {
                yield return true;
            }

            this.PlayBgm();
        }

        public void SetBgm(int value)
        {
            this.musicId = value;
        }

        public void PlayBgm()
        {
            // musicId must be a valid index set through SetBgm. For example, with 3 clips a
            // musicId of 3 logs the error and the current music keeps playing.
            if (this.bgm == null || this.bgm.Length <= this.musicId)
            {
                Debug.LogError(string.Format("Object:{0}, Function:{1}, variable:{2}, Error:{3}", this.gameObject.name, "PlayBgm", "bgm", "index out of range"));
                return;
            }

            this.PlayMusic(this.bgm[this.musicId]);
        }

        public void PlayChaiShenBgm()
        {
            this.PlayMusic(this.chaishenBGM);
        }

        public void StopChaiShenBGM()
        {
            // Returns to normal music only if the chaishen clip is still loaded, so music switched
            // in the meantime is left alone.
            if(this.source.clip != this.chaishenBGM) { return; }

            this.PlayBgm();
        }

        public void PlayRouletteGameBGM(MonoBehaviour requester)
        {
            this.ExecuteLoopingOverlapBGM(this.rouletteGameBgm, requester);
        }

        public void PlayEnvelopeGameBGM(MonoBehaviour requester)
        {
            this.ExecuteLoopingOverlapBGM(this.envelopeGameBgm, requester);
        }

        private void ExecuteLoopingOverlapBGM(AudioClip targetClip, MonoBehaviour requester)
        {
            // A second overlap request while one is active is dropped, and the first requester is
            // kept.
            if (this.overlapped) { return; }

            this.overlapRequester = requester;

            this.OverlapBGM(targetClip);
        }

        private void OverlapBGM(AudioClip targetClip)
        {
            this.overlapped = true;

            // At volume 0, only the flag is set; no clip is started and the main source is left
            // unchanged.
            if (this.volume == 0f) { return; }

            this.overlapSource.clip = targetClip;
            this.overlapSource.volume = this.volume;
            this.overlapSource.Play();
            this.overlapSource.loop = true;

            // The main music keeps running silently so that ResumeBGM can bring it back where it
            // is.
            this.source.volume = 0f;
        }

        public void ResumeBGM(MonoBehaviour requester)
        {
            if (!this.overlapped || this.overlapRequester != requester) { return; }

            this.overlapped = false;

            if (this.volume == 0f) { return; }

            // The overlap clip is silenced rather than stopped, and the main source gets the
            // stored volume back.
            this.overlapSource.volume = 0f;
            this.source.volume = this.volume;
        }
    }
}
