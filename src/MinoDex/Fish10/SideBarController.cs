/*
 * Drives the slide-out side menu. Awake finds GameImpl if it is not assigned and wires the menu,
 * help and home buttons. The menu button toggles show and tweens baseObject between two local X
 * values, keeping the button locked until the tween ends. The audio toggle sets both music and sfx
 * volume in GameImpl to 1 or 0. SetupAudio is public and is not called from Awake, so another
 * component must call it once GameImpl's volumes are set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
    public class SideBarController : MonoBehaviour
    {
        // game impl
        [SerializeField]
        private GameImpl gameImpl;
        [SerializeField]
        private FishSfxController sfxController;
        [SerializeField]
        private PoolView poolView;

        [SerializeField]
        private Button homeButton;

        // transition(side bar menu button)
        [Header("Transition")]
        [SerializeField]
        private GameObject baseObject;
        [SerializeField]
        private Button menuButton;
        [SerializeField]
        private GameObject menuButtonShowObject;
        [SerializeField]
        private float showXValue;
        [SerializeField]
        private float hideXValue;
        [SerializeField]
        private float transitionDuration = 0.2f;

        /// <summary>
        /// Whether the menu is open. It starts false, so the first click opens the menu.
        /// </summary>
        private bool show;
        private bool transitioning;

        // audio
        [Header("Audio")]
        [SerializeField]
        private Button audioButton;
        [SerializeField]
        private GameObject audioDisabledObject;

        /// <summary>
        /// Shared on/off state for music and sfx, which are never toggled separately.
        /// </summary>
        private bool audioOn;

        // help panel
        [Header("Help Panel")]
        [SerializeField]
        private Button helpPanelButton;
        [SerializeField]
        private HelpPanelView helpPanelView;

        // misc
        [SerializeField]
        private float postFireDisableDuration = 1f;

        private Coroutine reActiveFromPostFireDisableCR;

        // methods
        private void Awake()
        {
            // Falls back to a scene search when GameImpl is not wired in the Inspector.
            if (this.gameImpl == null)
            {
                this.gameImpl = FindObjectOfType<GameImpl>();
            }

            this.SetupTransition();
            this.SetupPaytable();

            this.homeButton.onClick.AddListener(this.OnHomeButtonClicked);
        }

        private void OnHomeButtonClicked()
        {
            // FishDataManager is cleaned up before the game leaves through BackToOneS, and the
            // click sound starts before the switch.
            var fishDataMag = FindObjectOfType<FishDataManager>();
            fishDataMag.CleanUp();
            var game = GameObject.FindObjectOfType<MinoDex.Fish10.GameImpl>();
            this.sfxController.PlayUIClickOn();
            game.BackToOneS();
        }

        // transition
        private void SetupTransition()
        {
            this.menuButton.onClick.AddListener(this.OnSettingButtonClicked);
            this.transitioning = false;
        }

        private void OnSettingButtonClicked()
        {
            // The flipped flag picks the target. For example, going from false to true slides
            // baseObject to showXValue.
            this.show = !this.show;

            var x = this.show ? this.showXValue : this.hideXValue;

            // The button stays locked until the tween completes, so rapid clicks cannot start
            // overlapping slides.
            this.menuButton.interactable = false;
            // The open indicator switches as soon as the button is clicked, not when the slide
            // completes.
            this.menuButtonShowObject.SetActive(this.show);
            LeanTween
                .moveLocalX(this.baseObject, x, this.transitionDuration)
                .setEase(LeanTweenType.easeOutQuad)
                .setOnComplete(() =>
                {
                    this.menuButton.interactable = true;
                });

            // sfx
            if (this.show)
            {
                this.sfxController.PlayUIClickOn();
            }
            else
            {
                this.sfxController.PlayUIClickOff();
            }
        }

        // audio(sfx, music)
        public void SetupAudio()
        {
            // Each call adds another click listener, so this should run only once.
            this.audioButton.onClick.AddListener(this.OnAudioButtonClicked);

            // Any non-zero saved volume turns both channels on at full level. For example, sfx at
            // 0.3 and music at 0 both become 1, and only two zeros start the menu muted.
            if (this.gameImpl.sfxVolume != 0 || this.gameImpl.musicVolume != 0)
            {
                this.gameImpl.SetMusicValume(1f);
                this.gameImpl.SetSfxValume(1f);
                this.audioOn = true;
            }
            else
            {
                this.audioOn = false;
            }

            this.HandleAudioToggle(this.audioOn);
        }

        private void OnAudioButtonClicked()
        {
            this.audioOn = !this.audioOn;

            // One switch sets both channels, so volumes here are only ever 1 or 0.
            this.gameImpl.SetMusicValume(this.audioOn ? 1f : 0f);
            this.gameImpl.SetSfxValume(this.audioOn ? 1f : 0f);

            this.HandleAudioToggle(this.audioOn);

            if (this.audioOn)
            {
                // No click sound plays when turning audio off.
                this.sfxController.PlayUIClickOn();
            }
        }

        private void HandleAudioToggle(bool isOn)
        {
            // The indicator is shown only while audio is off.
            this.audioDisabledObject.SetActive(!isOn);
        }

        // paytable
        private void SetupPaytable()
        {
            this.helpPanelButton.onClick.AddListener(this.OnHelpPanelButtonClicked);
        }

        private void OnHelpPanelButtonClicked()
        {
            // The menu toggle is reused to close the sidebar, which assumes the sidebar is open,
            // because on a closed one it would open it. Closing also plays the click-off sound
            // before the click-on sound below.
            this.helpPanelView.ShowPaytable();

            // close sidebar
            this.OnSettingButtonClicked();

            // sfx
            this.sfxController.PlayUIClickOn();
        }

        public void OnPlayerFireRequest()
        {
        }

        // post fire disable
        private IEnumerator ReActiveFromPostFireDisable()
        {
            // After postFireDisableDuration, baseObject is shown again and the stored coroutine
            // handle is cleared.
            yield return new WaitForSeconds(this.postFireDisableDuration);

            this.baseObject.SetActive(true);

            this.reActiveFromPostFireDisableCR = null;
        }

    }
}
