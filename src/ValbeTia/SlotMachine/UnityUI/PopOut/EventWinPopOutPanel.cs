/*
 * Shows an event win amount and a collect button. The amount is written directly from the first
 * pre-activation parameter, or with useSlider counted up from zero to the value given to
 * SetTargetAmount. The count runs setNumberDelay after activation unless manualSetNumber leaves
 * ExecuteSetNumber to outside code. The collect button appears collectButtonAppearDelay after
 * reveal. Clicking it, or finishing the slide when hideAfterFinishSlide is set, reports states and
 * can hide the panel after postCollectClickedEndTime. Subclasses react through OnAmountSliding and
 * OnCollectButtonClicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class EventWinPopOutPanel : PopOutPanel
    {
        [SerializeField] Button collectButton;

        [SerializeField] Text winAmountText;

        [SerializeField] bool deactiveCollectButtonAfterClick = true;
        [SerializeField] bool hideAfterButtonClicked = true;
        [SerializeField] float postCollectClickedEndTime;

        [SerializeField] bool useSlider;

        [SerializeField] bool hideAfterFinishSlide;

        [SerializeField] float collectButtonAppearDelay;

        [SerializeField] float setNumberDelay;
        [SerializeField] bool manualSetNumber;

        private long targetAmount;
        private bool collectButtonClicked;

        /// <summary>
        /// Slide duration read in Awake; MultiplySliderDuration scales from this value, so repeated
        /// calls do not compound.
        /// </summary>
        private float defaultSliderDuration;

        protected void Awake()
        {
            if (useSlider)
            {
                // With useSlider set, winAmountText must carry a UITextNumberSlider.
                winAmountText.GetComponent<UITextNumberSlider>().slideProgressCallback += OnAmountSliding;

                defaultSliderDuration = winAmountText.GetComponent<UITextNumberSlider>().SlideDuration;
            }

            if (collectButton != null)
            {
                collectButton.onClick.AddListener(CollectButtonClicked);
            }
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            if (collectButton != null)
            {
                // The button stays hidden and disabled until ActiveCollectButton runs after
                // reveal.
                collectButton.gameObject.SetActive(false);
                collectButton.interactable = false;
            }

            collectButtonClicked = false;

            if (useSlider)
            {
                winAmountText.text = 0.ToString();
            }
            else
            {
                // parameters[0] must be a boxed long here, while the slider path ignores it and
                // uses the target amount instead.
                winAmountText.text = ((long)parameters[0]).ToString("###,###,###,##0");
            }
        }

        /// <summary>
        /// Only ExecuteSetNumber reads this value, so it must be set before the number is shown.
        /// </summary>
        public void SetTargetAmount(long targetAmount)
        {
            this.targetAmount = targetAmount;
        }

        /// <summary>
        /// Public so outside code can call it when manualSetNumber is set.
        /// </summary>
        public void ExecuteSetNumber()
        {
            if (!useSlider)
            {
                winAmountText.text = targetAmount.ToString("###,###,###,##0");
            }
            else
            {
                winAmountText.GetComponent<UITextNumberSlider>().SlideNumber(
                    0,
                    targetAmount,
                    OnSlideCompleted);
            }
        }

        public void CollectButtonClicked()
        {
            // Guards against a second collect, for example when a button click and a slide
            // completion both arrive.
            if (collectButtonClicked)
            {
                return;
            }

            collectButtonClicked = true;

            if (collectButton != null)
            {
                collectButton.interactable = false;
            }

            if (useSlider)
            {
                // Skips any running count-up so collecting does not wait for the slide to finish.
                winAmountText.GetComponent<UITextNumberSlider>().SkipSlide();
            }

            ReportState("CollectButtonClicked");

            if (deactiveCollectButtonAfterClick && collectButton != null)
            {
                collectButton.gameObject.SetActive(false);
            }

            ReportState("HideCollectButton");

            if (hideAfterButtonClicked)
            {
                // Restarts any pending hide timer instead of scheduling a second one.
                CancelInvoke("ExecuteCompleted");
                Invoke("ExecuteCompleted", postCollectClickedEndTime);
            }

            OnCollectButtonClicked();
        }

        private void ExecuteCompleted()
        {
            Hide();
        }

        protected override void DoReveal()
        {
            base.DoReveal();

            CancelInvoke("ActiveCollectButton");
            Invoke("ActiveCollectButton", collectButtonAppearDelay);
        }

        private void ActiveCollectButton()
        {
            if (collectButton == null)
            {
                return;

            }
            collectButton.gameObject.SetActive(true);
            collectButton.interactable = true;

            ReportState("ShowCollectButton");
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();

            if (!manualSetNumber)
            {
                CancelInvoke("ExecuteSetNumber");
                Invoke("ExecuteSetNumber", setNumberDelay);
            }
        }

        protected void MultiplySliderDuration(float multiplier)
        {
            if (!useSlider)
            {
                return;
            }

            // For example, a 2 s default with multiplier 1.5 gives 3 s, and calling again with 1.5
            // still gives 3 s.
            winAmountText.GetComponent<UITextNumberSlider>().SlideDuration = defaultSliderDuration * multiplier;
        }

        protected void SetSliderDuration(float duration)
        {
            if (!useSlider)
            {
                return;
            }

            winAmountText.GetComponent<UITextNumberSlider>().SlideDuration = duration;
        }

        private void OnSlideCompleted(long value)
        {
            // With hideAfterFinishSlide set, finishing the slide counts as a collect.
            if (hideAfterFinishSlide)
            {
                CollectButtonClicked();    
            }
        }

        protected virtual void OnAmountSliding(long currentAmount)
        {
            
        }

        protected virtual void OnCollectButtonClicked()
        {
            
        }
    }
}
