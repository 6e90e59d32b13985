/*
 * An Inspector-editable clip setting, with volume limited to 0..1 and pitch to -3..3.
 */
using UnityEngine;

namespace MinoDex.Dino
{
    [System.Serializable]
    public class Sound{
        public AudioClip clip;
        [Range(0f, 1f)]
        public float volume = 1f;
        [Range(-3f, 3f)]
        public float pitch = 1f;
    }
}
