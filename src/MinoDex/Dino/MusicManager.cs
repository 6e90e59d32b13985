/*
 * Plays one looping music track and switches it on or off, keeping the on/off state in GameImpl's
 * musicVolume.
 */
using UnityEngine;

namespace MinoDex.Dino
{
    public class MusicManager : MonoBehaviour
    {
        public AudioSource source;

        public void PlayLoop(AudioClip clip)
        {
            // A call with the clip already loaded does nothing, so the track keeps playing without
            // restarting.
            if (source.clip != clip || source.clip == null)
            {
                source.clip = clip;
                GameImpl gameImpl = FindObjectOfType<GameImpl>();
                // The cast drops any fraction; PlayOff and PlayOn store 0 and 1, which map
                // directly to silent and full volume.
                source.volume = (int)gameImpl.musicVolume;
                source.loop = true;
                source.Play();
            }
        }

        public void PlayOff()
        {
            source.volume = 0;
            Debug.Log(source.volume);
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            gameImpl.SetMusicValume(0);
        }
        
        public void PlayOn()
        {
            source.volume = 1;
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            gameImpl.SetMusicValume(1);
        }

        public bool MusicCondition()
        {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            if ((int)gameImpl.musicVolume == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
            
        }
    }
}
