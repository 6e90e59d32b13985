/*
 * Starts a looping background track. Four seconds later it plays two SFX at 0.3 volume, set to
 * duck only music, and starts a second background. One button stops the first source through
 * SlotAudioCore and then all SFX; the other stops just the second source.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

public class TestSoundDucking : MonoBehaviour
{
    public AudioClip soundLongOne;
    public AudioClip soundLongTwo;
    public AudioClip background;
    public AudioClip background2;

    AudioSource asPlaying;
    AudioSource asPlaying2;

    // Use this for initialization
    void Start()
    {
        SoundManager.Play(background, true);
        LeanTween.delayedCall(4.0f, () =>
        {
            // The returned sources are kept so the button handlers can stop them individually.
            asPlaying = SoundManager.PlaySFX(soundLongOne, false, delay: 0.0f, duckingSetting: SoundDuckingSetting.OnlyDuckMusic,
                setVolume: 0.3f);
            asPlaying2 = SoundManager.PlaySFX(soundLongTwo, makeCopy: false, delay: 0.0f, duckingSetting: SoundDuckingSetting.OnlyDuckMusic,
                setVolume: 0.3f);

            //for test.
            SoundManager.Play(background2, true);
            Debug.Log("<color=orange> Just play the: " + soundLongOne.name);
        });
    }

    public void ButtonClick()
    {
        Debug.Log("Hey!");
        ValbeTia.SlotMachine.Sound.SlotAudioCore.StopAudioSource(this.asPlaying, true);
        SoundManager.StopSFX();
    }

    public void ButtonStop()
    {
        Debug.Log("Hey ,we using our method!");
        SoundManager.StopSFXObject(this.asPlaying2);
    }

}
