/*
 * Volume settings panel for music and sound effects. Show reads both levels from the game object
 * into local fields and sets each slider and its on/off icon. The on/off buttons switch a level
 * between 0 and 1, and the sliders pass any value straight through. Both paths push the level to
 * the game object and then ask the matching controller, if one is found in the scene, to recheck
 * its status.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MinoDex.Fish5
{
    public class Fish_VolumeView : MonoBehaviour
    {
        [SerializeField] private GameObject musicOnOffButton;
        [SerializeField] private Slider musicSlider;
        [SerializeField] private GameObject sfxOnOffButton;
        [SerializeField] private Slider sfxSlider;
        /// <summary>
        /// Needs at least two entries: index 0 is the on icon and index 1 the muted icon, used when
        /// a level is 0.
        /// </summary>
        [SerializeField] private Sprite[] onOffSprite;
        [SerializeField] private GameObject closeButton;

        /// <summary>
        /// Local copies of the levels, loaded in Show and changed by the toggles, which use them to
        /// decide which way to switch.
        /// </summary>
        float sfxVolume;
        float musicVolume;

        void Awake()
        {
            musicOnOffButton.GetComponent<Button>().onClick.AddListener(BgmSelected);
            sfxOnOffButton.GetComponent<Button>().onClick.AddListener(SoundSelected);
            closeButton.GetComponent<Button>().onClick.AddListener(Hide);
            // The listeners ignore the passed value and reread the slider. Assigning slider.value
            // from code also fires onValueChanged when the value changes, so Show and the toggles
            // run these handlers too.
            musicSlider.onValueChanged.AddListener(_ => OnMusicSliderChanged());
            sfxSlider.onValueChanged.AddListener(_ => OnSfxSliderChanged());
        }

        public void Show()
        {
            this.gameObject.SetActive(true);
            GameImpl gameImpl = FindObjectOfType<GameImpl>();

            // Each field is read from its own channel: sfxVolume receives sfxVolume, and musicVolume
            // receives musicVolume.
            sfxVolume = gameImpl.sfxVolume;
            musicVolume = gameImpl.musicVolume;

            if (sfxVolume == 0)
            {
                sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
            }
            else
            {
                sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
            }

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
            this.gameObject.SetActive(false);
        }

        void SoundSelected()
        {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();

            // Only an exact 1 counts as on: 1 switches to 0, and any other stored level, such as 0
            // or 0.5, switches to full volume 1. Example: after Show loads 0.5, the first click
            // sets 1 and the second sets 0.
            if (sfxVolume == 1)
            {
                gameImpl.SetSfxValume(0);
                sfxVolume = 0;
                // When the value changes, this assignment fires OnSfxSliderChanged, which sends
                // the same level again and refreshes the icon and the controller before this
                // method sets the icon itself.
                sfxSlider.value = sfxVolume;
                sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
            }
            else
            {
                gameImpl.SetSfxValume(1);
                sfxVolume = 1;
                sfxSlider.value = sfxVolume;
                sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
            }

            // The controller may not be in the scene, so the lookup result is checked for null
            // before use.
            FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();
            if (fishSfxController != null)
            {
                fishSfxController.CheckSfxStatus();
            }
        }

        void BgmSelected()
        {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();

            // Uses the same exact-1 rule as the sound toggle, applied to musicVolume and the music
            // controller.
            if (musicVolume == 1)
            {
                gameImpl.SetMusicValume(0);
                musicVolume = 0;
                musicSlider.value = musicVolume;
                musicOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
            }
            else
            {
                gameImpl.SetMusicValume(1);
                musicVolume = 1;
                musicSlider.value = musicVolume;
                musicOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
            }

            FishMusicController fishMusicController = FindObjectOfType<FishMusicController>();
            if (fishMusicController != null)
            {
                fishMusicController.CheckMusicStatus();
            }
        }

        /// <summary>
        /// Slider listener added in Awake; unlike the toggles it does not update the
        /// sfxVolume field.
        /// </summary>
        private void OnSfxSliderChanged()
        {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();

            gameImpl.SetSfxValume(sfxSlider.value);

            // The icon shows muted only at exactly 0; any positive slider level shows the on icon.
            if (sfxSlider.value == 0)
            {
                sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
            }
            else
            {
                sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
            }

            FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();
            if (fishSfxController != null)
            {
                fishSfxController.CheckSfxStatus();
            }
        }

        private void OnMusicSliderChanged()
        {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();

            // Pushes the raw slider level, so any value in the slider's range reaches the game
            // object, not only 0 or 1.
            gameImpl.SetMusicValume(musicSlider.value);

            if (musicSlider.value == 0)
            {
                musicOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
            }
            else
            {
                musicOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
            }

            FishMusicController fishMusicController = FindObjectOfType<FishMusicController>();
            if (fishMusicController != null)
            {
                fishMusicController.CheckMusicStatus();
            }
        }
    }
}
