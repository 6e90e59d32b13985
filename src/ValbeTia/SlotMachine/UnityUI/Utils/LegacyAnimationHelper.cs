/*
 * Wraps a legacy Animation component, exposing play-by-name, stop and clip replacement.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class LegacyAnimationHelper : MonoBehaviour
    {
        [SerializeField] private Animation animationComponent;

        public void Play(string key)
        {
            animationComponent.Play(key);
        }

        public void Stop()
        {
            animationComponent.Stop();
        }

        /// <summary>
        /// Removes any clip registered under the new clip's name before adding it, so the new clip
        /// takes over that name.
        /// </summary>
        public void SubstitudeClip(AnimationClip clip)
        {
            animationComponent.RemoveClip(clip.name);
            animationComponent.AddClip(clip, clip.name);
        }
    }
}
