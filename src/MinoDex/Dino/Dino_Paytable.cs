/*
 * Shows a paged paytable popup. Open scales the holder up from zero, and close scales it down and
 * then deactivates the object. The arrow buttons step through the page array, wrapping at either
 * end. A page change shrinks the current page, swaps to the next, and grows it, each over 0.2
 * seconds. All of these share one isTransition flag, so any click during an animation is dropped
 * until the final completion callback clears it.
 */
using UnityEngine;
using UnityEngine.UI;
namespace MinoDex.Dino
{
    public class Dino_Paytable : MonoBehaviour
    {
        public Button leftButton;
        public Button rightButton;
        public Button exitButton;
        public GameObject holder;
        public GameObject[] page;
        public Sound paytableClick;
        public Sound paytableNextClick;

        private int currentPageIndex;
        private bool isTransition;

        void OnEnable()
        {
            leftButton.onClick.AddListener(OnClickLeftButton);
            rightButton.onClick.AddListener(OnClickRightButton);
            exitButton.onClick.AddListener(OnClickCloseButton);
        }

        private void OnDisable()
        {
            leftButton.onClick.RemoveListener(OnClickLeftButton);
            rightButton.onClick.RemoveListener(OnClickRightButton);
            exitButton.onClick.RemoveListener(OnClickCloseButton);
        }

        void Start()
        {
            // Only the first page starts visible at full scale. The rest are inactive and scaled
            // to zero, so their grow tween starts from nothing.
            currentPageIndex = 0;
            for (int i = 0; i < page.Length; ++i)
            {
                page[i].SetActive(currentPageIndex == i);
                page[i].transform.localScale = currentPageIndex == i ? Vector3.one : Vector3.zero;
            }  
        }

        public void OnClickLeftButton()
        {
            if (isTransition)
            {
                return;
            }

            // With 4 pages, going left from page 0 gives -1, which wraps to 3; going right from 3
            // wraps to 0.
            int newIndex = currentPageIndex - 1;
            if (newIndex < 0)
            {
                newIndex = page.Length - 1;
            }

            ShowPage(newIndex);
        }

        public void OnClickRightButton()
        {
            if (isTransition)
            {
                return;
            }

            int newIndex = currentPageIndex + 1;
            if (newIndex >= page.Length)
            {
                newIndex = 0;
            }

            ShowPage(newIndex);
        }

        public void OnClickCloseButton()
        {
            if (isTransition)
            {
                return;
            }
            isTransition = true;

            LeanTween.value(gameObject, 0f, 1f, 0.3f)
            .setOnUpdate((float t) =>
            {
                holder.transform.localScale = Vector3.one * (1f - t);
            })
            .setEase(LeanTweenType.easeInBack)
            .setOnComplete(() => 
            {
                // Deactivating after the shrink runs OnDisable, which removes the button
                // listeners. Open reactivates the object, so OnEnable adds them again.
                gameObject.SetActive(false);
                isTransition = false;
            });
        }

        public void Open()
        {
            if (isTransition)
            {
                return;
            }

            SoundManager soundManager = FindObjectOfType<SoundManager>();
            soundManager.PlayOnce(paytableClick.clip, 1.0f, 1.0f);
            isTransition = true;

            // Activated before the tween so the holder is visible while it grows.
            gameObject.SetActive(true);
            LeanTween.value(gameObject, 0f, 1f, 0.3f)
            .setOnUpdate((float t) =>
            {
                holder.transform.localScale = Vector3.one * t;
            })
            .setEase(LeanTweenType.easeOutBack)
            .setOnComplete(() =>
            {
                holder.transform.localScale = Vector3.one;
                isTransition = false;
            });
        }

        private void ShowPage(int pageIndex)
        {
            // ShowPage sets the flag itself, and its callers check it first, so a second page
            // change cannot start during one in progress.
            isTransition = true;

            SoundManager soundManager = FindObjectOfType<SoundManager>();
            soundManager.PlayOnce(paytableNextClick.clip, 1.0f, 1.0f);

            LeanTween.value(gameObject, 0f, 1f, 0.2f)
            .setOnUpdate((float t) =>
            {
                page[currentPageIndex].transform.localScale = Vector3.one * (1f - t);
            })
            .setEase(LeanTweenType.easeInBack)
            .setOnComplete(() => 
            {
                page[currentPageIndex].transform.localScale = Vector3.zero;
                page[currentPageIndex].SetActive(false);

                // currentPageIndex changes only after the old page is hidden. The shrink callbacks
                // read the field when they run, so they act on the old page, and the grow tween
                // acts on the new one.
                currentPageIndex = pageIndex;
                page[currentPageIndex].SetActive(true);

                LeanTween.value(gameObject, 0f, 1f, 0.2f)
                .setOnUpdate((float t) =>
                {
                    page[currentPageIndex].transform.localScale = Vector3.one * t;
                })
                .setEase(LeanTweenType.easeOutBack)
                .setOnComplete(() =>
                {
                    page[currentPageIndex].transform.localScale = Vector3.one;
                    isTransition = false;
                });

            });
        }
    }
}
