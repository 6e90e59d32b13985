/*
 * Settings panel for music and sound-effect volume, with the levels stored in GameImpl. Show
 * copies the current levels into the sliders and sets each on/off icon. The on/off buttons switch
 * between 0 and 1, while the sliders pass any level through. After each change, the matching
 * FishSfxController or FishMusicController, if one exists, is asked to recheck its status.
 */
using UnityEngine;
using UnityEngine.UI;
namespace MinoDex.Fish9
{
public class Fish_VolumeView : MonoBehaviour
{
    [SerializeField]
    private GameObject musicOnOffButton;
    [SerializeField]
    private Slider musicSlider;
    [SerializeField]
    private GameObject sfxOnOffButton;
    [SerializeField]
    private Slider sfxSlider;
    [SerializeField]
    private Sprite[] onOffSprite;
    [SerializeField]
    private GameObject closeButton;

    /// <summary>
    /// These copies change only in Show and the toggles, not when a slider moves. A toggle
    /// therefore decides from the level held at the last Show or toggle.
    /// </summary>
    private float sfxVolume;
    private float musicVolume;

    private void Awake()
    {
        musicOnOffButton.GetComponent<Button>().onClick.AddListener(BgmSelected);
        sfxOnOffButton.GetComponent<Button>().onClick.AddListener(SoundSelected);
        closeButton.GetComponent<Button>().onClick.AddListener(Hide);
        sfxSlider.onValueChanged.AddListener(value => OnSfxSliderChanged());
        musicSlider.onValueChanged.AddListener(value => OnMusicSliderChanged());
    }

    public void Show()
    {
        gameObject.SetActive(true);
        GameImpl imp = FindObjectOfType<GameImpl>();
        sfxVolume = imp.sfxVolume;//Set sfx
        musicVolume = imp.musicVolume;//Set bgn
        // onOffSprite[1] marks a level of exactly 0, and onOffSprite[0] marks anything above it;
        // the slider handlers use the same rule.
        if (sfxVolume == 0)
        {
            sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
        }
        else
        {
            sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
        }
        // Assigning Slider.value fires onValueChanged when the value differs. That runs
        // OnSfxSliderChanged, which writes the same level back to GameImpl.
        sfxSlider.value = sfxVolume;
        if (musicVolume == 0)
        {
            musicOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
        }
        else
        {
            musicOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
        }
        musicSlider.value = musicVolume;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void SoundSelected()
    {
        GameImpl imp = FindObjectOfType<GameImpl>();
        // Only an exact 1 counts as on, so a stored 0.4 switches to 1, not to 0.
        if (sfxVolume == 1)
        {
            imp.SetSfxValume(0);
            sfxVolume = 0;
            sfxSlider.value = sfxVolume;
            sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
        }
        else
        {
            imp.SetSfxValume(1);
            sfxVolume = 1;
            sfxSlider.value = sfxVolume;
            sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
        }
        FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();
        if(fishSfxController!=null)
            fishSfxController.CheckSfxStatus();
    }

    private void BgmSelected()
    {
        GameImpl imp = FindObjectOfType<GameImpl>();
        // Same exact-1 rule as SoundSelected, applied to music.
        if (musicVolume == 1)
        {
            imp.SetMusicValume(0);
            musicVolume = 0;
            musicSlider.value = musicVolume;
            musicOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
        }
        else
        {
            imp.SetMusicValume(1);
            musicVolume = 1;
            musicSlider.value = musicVolume;
            musicOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
        }
        FishMusicController fishMusicController = FindObjectOfType<FishMusicController>();
        if(fishMusicController!=null)
            fishMusicController.CheckMusicStatus();
    }

    private void OnSfxSliderChanged()
    {
        GameImpl imp = FindObjectOfType<GameImpl>();
        // Runs both for user drags and for the value assignments in Show and the toggles. Those
        // paths therefore also reach SetSfxValume and CheckSfxStatus.
        imp.SetSfxValume(sfxSlider.value);
                if (sfxSlider.value == 0)
                {
                    sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
                }
                else
                {
                    sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
                }
        FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();
        if(fishSfxController!=null)
            fishSfxController.CheckSfxStatus();
    }

    private void OnMusicSliderChanged()
    {
        GameImpl imp = FindObjectOfType<GameImpl>();
        imp.SetMusicValume(musicSlider.value);
                if (musicSlider.value == 0)
                {
                    musicOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
                }
                else
                {
                    musicOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
                }
        FishMusicController fishMusicController = FindObjectOfType<FishMusicController>();
        if(fishMusicController!=null)
            fishMusicController.CheckMusicStatus();
    }
}
}
