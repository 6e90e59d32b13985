/*
 * Drives a paged pay-table panel whose pages are the entries of contentImages, shown one at a time
 * through a SnappableScrollRect. currentIndex is the single page position: the next and previous
 * buttons step it by one, and the scroll rect's callback can overwrite it. Each change goes
 * through SetContent or ExternalPostSetContent, which also hides or shows the arrows. Show and
 * Hide only play Animator states and report the new visibility to an optional callback registered
 * with SetCallback.
 */
namespace ValbeTia.Quest.UI
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using ValbeTia.Utils.UI;

    public class ItemPanelPayTable : MonoBehaviour
    {
        private Animator animator;
        [SerializeField]
        private SnappableScrollRect scrollRect;
        [SerializeField]
        private Image[] contentImages;
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private Button previousButton;
        [SerializeField]
        private Button backButton;
        /// <summary>
        /// Page position in contentImages; Start snaps to it, so it begins at 0.
        /// </summary>
        private int currentIndex;
        private Action<bool> onPanelActiveChanged;

        private void Awake()
        {
            // The panel starts fully transparent, and nothing in this class raises alpha again.
            base.GetComponent<CanvasGroup>().alpha = 0f;
            this.animator = base.GetComponent<Animator>();
            this.currentIndex = 0;
            // ExternalPostSetContent is handed to the scroll rect as its int callback; it adopts
            // the given index and refreshes the arrows without snapping again.
            this.scrollRect.SetupCallBacks(new Action<int>(this.ExternalPostSetContent));
        }

        public void BackButtonClicked()
        {
            this.Hide();
        }

        private void ExternalPostSetContent(int index)
        {
            this.currentIndex = index;
            this.RefreshNextPreviousButtonAvailability();
        }

        /// <summary>
        /// Plays the state first, then reports false; with no callback registered, only the
        /// animation runs.
        /// </summary>
        public void Hide()
        {
            this.animator.Play("Hide");
            if (this.onPanelActiveChanged != null)
            {
                this.onPanelActiveChanged(false);
            }
        }

        public void NextButtonClicked()
        {
            this.TransitContent(true);
        }

        /// <summary>
        /// Snaps again to the current page without changing it.
        /// </summary>
        public void OnFadeContentTransitionPeakPoint()
        {
            this.SetContent(this.currentIndex);
        }

        public void PreviousButtonClicked()
        {
            this.TransitContent(false);
        }

        /// <summary>
        /// With three images, index 0 hides previous and shows next, index 1 shows both, and index
        /// 2 (Length - 1) hides next. With one image both arrows are hidden.
        /// </summary>
        private void RefreshNextPreviousButtonAvailability()
        {
            if (this.currentIndex <= 0)
            {
                this.previousButton.gameObject.SetActive(false);
            }
            else
            {
                this.previousButton.gameObject.SetActive(true);
            }
            if (this.currentIndex >= ((this.contentImages.Length) - 1))
            {
                this.nextButton.gameObject.SetActive(false);
            }
            else
            {
                this.nextButton.gameObject.SetActive(true);
            }
        }

        private void SetContent(int index)
        {
            this.scrollRect.SnapContentHolderByPosIndex(index);
            this.RefreshNextPreviousButtonAvailability();
        }

        public void SetCallback(Action<bool> onPanelActiveChanged)
        {
            this.onPanelActiveChanged = onPanelActiveChanged;
        }

        public void Show()
        {
            this.animator.Play("Show");
            if (this.onPanelActiveChanged != null)
            {
                this.onPanelActiveChanged(true);
            }
        }

        private void Start()
        {
            this.SetContent(this.currentIndex);
        }

        /// <summary>
        /// There is no bounds check; currentIndex stays within 0 to Length - 1 only because the
        /// arrow that would leave that range is hidden at each end.
        /// </summary>
        private void TransitContent(bool forward)
        {
            if (forward)
            {
                this.currentIndex++;
            }
            else
            {
                this.currentIndex--;
            }
            this.SetContent(this.currentIndex);
        }
    }
}
