/*
 * Plays looping background music through this object's AudioSource at the music volume held by the
 * scene's GameImpl. SetBgm stores a track index and starts it. PlaySwitchMusic plays a one-shot
 * transition clip and then returns to that track. StopBgm halts playback and resets the index to
 * 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MinoDex.Fish5;

namespace MinoDex.Fish5{
public class FishMusicController : MonoBehaviour
{

    /// <summary>
    /// Tracks chosen by musicId, so any value passed to SetBgm must be a valid index.
    /// </summary>
    [SerializeField] private AudioClip[] bgm;
    [SerializeField] private AudioClip switchBgm;

    /// <summary>
    /// Stays null until a play or stop method fetches it, so CheckMusicStatus changes nothing
    /// before then.
    /// </summary>
    private AudioSource source;

    private float volume;
    private bool sfx;

    private float musicVolume;
    private int musicId;

    // Start is called before the first frame update
    void Start()
    {
        CheckMusicStatus();
    }

    public void CheckMusicStatus()
    {
        GameImpl g = FindObjectOfType<GameImpl>();
        this.musicVolume = g.musicVolume;
        this.volume = musicVolume;

        if(source != null)
        {
            source.volume = this.volume;
        }
    }

    void PlayMusic(AudioClip a)
    {
        source = GetComponent<AudioSource>();
        
        // Leaves a track that is already playing alone, so repeated PlayBgm calls do not restart
        // it.
        if (source.clip != a || !source.isPlaying)
        {
            source.clip = a;
            // Stops the global AudioListener volume from scaling this source, so only the GameImpl
            // volume applies.
            source.ignoreListenerVolume = true;

            GameImpl g = FindObjectOfType<GameImpl>();
            if(g != null)
            {
                this.volume = g.musicVolume;
            }
            source.volume = this.volume;

            source.loop = true;
            source.Play();
        }
    }

    /// <summary>
    /// Must be run with StartCoroutine. It yields once per frame until the non-looping clip ends
    /// and then resumes bgm[musicId].
    /// </summary>
    public IEnumerator PlaySwitchMusic()
    {
        source = GetComponent<AudioSource>();
        source.clip = switchBgm;
        source.ignoreListenerVolume = true;
        GameImpl g = FindObjectOfType<GameImpl>();
        this.volume = g.musicVolume;
        source.volume = this.volume;
        source.loop = false;
        source.Play();
        
        while(source.isPlaying){
            yield return true;
        }
        this.PlayBgm();

    }

    public void SetBgm(int value)
    {
        this.musicId = value;
        this.PlayBgm();
    }

    public void PlayBgm()
    {
        this.PlayMusic(bgm[this.musicId]);
    }

    public void StopBgm()
    {
        source = GetComponent<AudioSource>();
        source.Stop();

        this.musicId = 0;
        
    }
}
}
