/*
 * Slides a map panel horizontally between an open and a closed x position on each button press. It
 * swaps which arrow image is shown and which one the button uses as its target graphic.
 * isTransition blocks new presses until the 0.2 second tween completes. A border object is shown
 * whenever the panel's x is past exchangePositionX.
 */
using UnityEngine;
using UnityEngine.UI;
namespace MinoDex.Dino
{
    public class Dino_MapBehavior : MonoBehaviour
    {
        [Space(15)]
        public GameObject mapObject;
        public Button mapButton;
        public Image openArrowObject;
        public Image closeArrowObject;
        public GameObject closeBorderObject;
        public Sound mapToggleSfx;

        [Space(10)]
        public float openPositionX = -255f;
        public float closePositionX = 210f;
        public float exchangePositionX = 147f;

        /// <summary>
        /// Starts true, so the first press closes the panel. Start treats the scene position as the
        /// open state but does not move the panel there.
        /// </summary>
        private bool isOpen = true;
        private bool isTransition = false;
        private Vector2 defaultPost;
        private RectTransform mapRectTrans;

        // Start is called before the first frame update
        void Start()
        {
            mapRectTrans = mapObject.GetComponent<RectTransform>();
            // Only the y of this starting position is kept; every later position pairs it with a
            // tweened x.
            defaultPost = mapRectTrans.anchoredPosition;

            // Force data to initiate
            closeBorderObject.SetActive(defaultPost.x > exchangePositionX);
            openArrowObject.gameObject.SetActive(isOpen);
            closeArrowObject.gameObject.SetActive(!isOpen);
            SetTargetImage();
        }

        private void OnEnable()
        {
            mapButton.onClick.AddListener(OnClickMapButton);
        }

        private void OnDisable()
        {
            mapButton.onClick.RemoveListener(OnClickMapButton);
        }

        private void SetTargetImage()
        {
            mapButton.targetGraphic = isOpen ? openArrowObject : closeArrowObject;
        }

        private void OnClickMapButton()
        {
            if (isTransition)
            {
                return;
            }

            isTransition = true;

            // Flipping first makes startX the old side and endX the new one. For example, closing
            // goes from -255 to 210 and crosses 147 near the end, so the border appears late in
            // the slide.
            isOpen = !isOpen;
            float startX = isOpen ? closePositionX : openPositionX;
            float endX = isOpen ? openPositionX : closePositionX;
            LeanTween.value(gameObject, 0f, 1f, 0.2f)
            .setOnUpdate((float t) =>
            {
                float posX = startX + (endX - startX) * t;
                mapRectTrans.anchoredPosition = new Vector2(posX, defaultPost.y);
                closeBorderObject.SetActive(posX > exchangePositionX);
            })
            .setOnComplete(() =>
            {
                mapRectTrans.anchoredPosition = new Vector2(endX, defaultPost.y);
                openArrowObject.gameObject.SetActive(isOpen);
                closeArrowObject.gameObject.SetActive(!isOpen);
                isTransition = false;
                // The target graphic is switched after the arrow swap, so the button's tint
                // follows the arrow now visible.
                SetTargetImage();
            });

            SoundManager soundManager = FindObjectOfType<SoundManager>();
            soundManager.PlayOnce(mapToggleSfx.clip, 1.0f, 1.0f);
        }
    }
}
