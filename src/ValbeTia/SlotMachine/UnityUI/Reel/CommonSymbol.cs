/*
 * Drives how a reel symbol looks and sounds in each state: tint, a sprite-swap animation, a short
 * scale pulse, highlight objects and a hit sound chosen by SymbolType. Awake captures the image's
 * default sprite, color and size, ensures an animation component exists and registers the three
 * animations with it. OnTriggerState, called by the base class after each state change, applies
 * the look for the new state. Idle restores the captured defaults. The pulse and the animation
 * share the playingAnimation and scaling flags, which decide when the symbol's raised sorting
 * layer is dropped again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Audio;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class CommonSymbol : ReelObjectSymbol
    {
        /// <summary>
        /// Selects which hit sound plays: Wild on OnReveal, FreeSpin and Jackpot on
        /// RevealOnCrucialReel. Common plays none.
        /// </summary>
        public enum SymbolType
        {
            Common,//0
            Wild,//1
            FreeSpin,//2
            Jackpot//3
        }

        [SerializeField] private SymbolType symbolType;
        [SerializeField] private SpriteSwappingAnimation.AnimationProperties activateAnimation;
        [SerializeField] private SpriteSwappingAnimation.AnimationProperties revealOnCrucialAnimation;
        [SerializeField] private SpriteSwappingAnimation.AnimationProperties highlightAnimation;
        [SerializeField] private GameObject[] highlightActivateObjects;
        /// <summary>
        /// Tint applied in the Dormant state. Every other handled state except Idle resets the
        /// image to the captured default color.
        /// </summary>
        [SerializeField] private Color dormantColor = Color.gray;
        [SerializeField] private Vector2 revealOnCrucialReelScaling;
        /// <summary>
        /// A zero vector turns off the scale pulse for that reveal, because ExecuteScaleCircle
        /// returns early on Vector2.zero.
        /// </summary>
        [SerializeField] private Vector2 revealScaling;
        [Header("Component Reference")]
        [SerializeField] private SlotMachineAudioController audioController;
        private Color defaultColor;
        private Vector2 defaultSize;

        private UIImageAnimation animationComponent;
        private Image imageComponent;

        private Sprite defaultImage;
        /// <summary>
        /// Sorting order restored when the highlight layer is dropped. It stays 1 unless a Canvas
        /// is already on the object at Awake.
        /// </summary>
        private int defaultLayer = 1;

        /// <summary>
        /// Set in Awake, so PlayAnimation knows whether the defaults have already been captured.
        /// </summary>
        private bool inited;

        /// <summary>
        /// playingAnimation stays true until the animation's completion callback runs. While it is
        /// true, the end of a scale pulse keeps the symbol on the highlight layer.
        /// </summary>
        private bool playingAnimation;
        private bool scaling;

        void Awake()
        {
            inited = true;

            CaptureDefaultProperties();

            animationComponent = gameObject.GetComponent<UIImageAnimation>();
            if (animationComponent == null)
            {
                animationComponent = gameObject.AddComponent<UIImageAnimation>();
            }

            // The default layer is read from a Canvas present at Awake, so SetHighlightLayer can
            // later return to it.
            if (gameObject.GetComponent<Canvas>() != null)
            {
                defaultLayer = gameObject.GetComponent<Canvas>().sortingOrder;
            }

            animationComponent.SetAnimationPropertieses(new SpriteSwappingAnimation.AnimationProperties[] { activateAnimation, highlightAnimation, revealOnCrucialAnimation }, imageComponent.sprite);
        }

        private void CaptureDefaultProperties()
        {
            // Takes the first Image in this object or its children. Without one, the defaults stay
            // unset.
            imageComponent = GetComponentInChildren<Image>();

            if (imageComponent == null)
            {
                return;
            }

            defaultImage = imageComponent.sprite;
            defaultColor = imageComponent.color;
            defaultSize = imageComponent.GetComponent<RectTransform>().sizeDelta;
        }

        protected override void OnTriggerState(ReelSymbolState state, string extraKey)
        {
            base.OnTriggerState(state, extraKey);
            // Every state change first hides the highlight objects, so only the Highlight state
            // leaves them switched on.
            for (int i = 0; i < highlightActivateObjects.Length; i++)
            {
                highlightActivateObjects[i].SetActive(false);
            }

            switch (state)
            {
                case ReelSymbolState.Activate:
                    imageComponent.color = defaultColor;
                    PlayAnimation(activateAnimation);
                    break;

                case ReelSymbolState.Dormant:
                    imageComponent.color = dormantColor;
                    break;

                case ReelSymbolState.Highlight:
                    imageComponent.color = defaultColor;
                    PlayAnimation(highlightAnimation);

                    for (int i = 0; i < highlightActivateObjects.Length; i++)
                    {
                        highlightActivateObjects[i].SetActive(true);
                    }
                    break;

                // Undoes what the animation and pulse may have changed: stops the animation and
                // restores the captured sprite, color and size.
                case ReelSymbolState.Idle:
                    StopAnimation();
                    imageComponent.color = defaultColor;
                    imageComponent.sprite = defaultImage;
                    imageComponent.GetComponent<RectTransform>().sizeDelta = defaultSize;

                    break;

                case ReelSymbolState.OnReveal:
                    imageComponent.color = defaultColor;
                    ExecuteScaleCircle(revealScaling);
                    if (symbolType == SymbolType.Wild)
                    {
                        PlayAudio(AudioEntity.SymbolHit, "Wild");
                    }
                    break;

                case ReelSymbolState.PreColossal:
                    imageComponent.color = defaultColor;
                    break;

                case ReelSymbolState.RevealOnCrucialReel:
                    imageComponent.color = defaultColor;
                    PlayAnimation(revealOnCrucialAnimation);
                    ExecuteScaleCircle(revealOnCrucialReelScaling);

                    if (symbolType == SymbolType.FreeSpin)
                    {
                        PlayAudio(AudioEntity.SymbolHit, "FreeSpin");
                    }
                    else if (symbolType == SymbolType.Jackpot)
                    {
                        PlayAudio(AudioEntity.SymbolHit, "Jackpot");
                    }
                    break;
            }
        }

        private void PlayAnimation(SpriteSwappingAnimation.AnimationProperties targetProperties)
        {
            if (!inited)
            {
                CaptureDefaultProperties();
            }
            // An entry with an empty key or a zero frame rate counts as no animation and is
            // skipped, leaving playingAnimation unchanged.
            if (targetProperties.key != string.Empty && targetProperties.frameRate != 0)
            {
                playingAnimation = true;
                animationComponent.TriggerAnimation(targetProperties.key, delegate ()
                {
                    playingAnimation = false;
                });
            }
        }

        private void StopAnimation()
        {
            animationComponent.StopAnimation();
        }

        /// <summary>
        /// Turning on overrideSorting lets this symbol's canvas sort above its parent while
        /// highlighted. The other branch returns it to defaultLayer. A Canvas must be on this
        /// object.
        /// </summary>
        public void SetHighlightLayer(bool toHighlight)
        {
            int v = toHighlight ? HighlightSortingOrder : defaultLayer;
            this.gameObject.GetComponent<Canvas>().overrideSorting = toHighlight;
            this.gameObject.GetComponent<Canvas>().sortingOrder = v;
        }

        public void PlayAudio(AudioEntity entity, string key)
        {
            // Without an audio controller assigned, sounds are silently skipped.
            if (audioController == null)
            {
                return;
            }
            audioController.PlayAudio(entity, key, 1f, false, false);
        }

        /// <summary>
        /// Pulses the symbol out to size and back to 1 over 0.15 s each way, 0.3 s in total, drawn
        /// on the highlight layer. Example: a revealScaling of (1.2, 1.2) peaks at 0.15 s. A pulse
        /// already running blocks a new one. The layer drops at the end only if no animation is
        /// still playing.
        /// </summary>
        private void ExecuteScaleCircle(Vector2 size)
        {
            if (size == Vector2.zero || scaling)
            {
                return;
            }

            scaling = true;

            SetHighlightLayer(true);

            LeanTween.scale(this.gameObject, size, 0.15f).setOnComplete(delegate ()
            {
                LeanTween.scale(this.gameObject, Vector2.one, 0.15f).setOnComplete(delegate ()
                {
                    scaling = false;
                    if (!playingAnimation)
                    {
                        SetHighlightLayer(false);
                    }
                });
            });
        }
    }
}
