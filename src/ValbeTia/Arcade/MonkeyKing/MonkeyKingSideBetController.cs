/*
 * Cycles an Image through three sprites while a spin is running, then settles on the sprite for a
 * result letter. Awake caches the Image, shows sprite 2 and places the element for the screen
 * aspect. SpinSideBet sets the flag that lets Update step the sprite every currentSpeed seconds,
 * and StopSideBet clears it and picks the final sprite. sideBetItem needs at least three entries.
 */
using UnityEngine;
using UnityEngine.UI;
namespace ValbeTia.Arcade.MonkeyKing
{
    public class MonkeyKingSideBetController : MonoBehaviour
    {
        [SerializeField]
        Sprite[] sideBetItem = null;

        Image sideResultImg = null;
        bool _isSpinning = false;
        public float currentSpeed = 0.11f;
        int currentIndex = 2;
        /// <summary>
        /// Seconds gathered since the last sprite step; SpinSideBet leaves it as it is, so leftover
        /// time carries into the next spin.
        /// </summary>
        float lastActivateTime;

        void Awake()
        {
            sideResultImg = GetComponent<Image>();
            _isSpinning = false;
            sideResultImg.sprite = sideBetItem[currentIndex];
            Resize();
        }

        void Resize()
        {
            var cameAspectRatio = Camera.main.aspect;
            // Below an aspect of 1.95 none of these branches runs, so the position set in the
            // scene is kept.
            if(cameAspectRatio >= 2.16f)
            {
                GetComponent<RectTransform>().anchoredPosition = new Vector3(240f, 95f, 0f);
            }else if(cameAspectRatio >= 2.05)
            {
                GetComponent<RectTransform>().anchoredPosition = new Vector3(250f, 95f, 0f);
            }else if(cameAspectRatio >= 1.95)
            {
                GetComponent<RectTransform>().anchoredPosition = new Vector3(250f, 95f, 0f);
            }
        }
        void Update()
        {
            if(_isSpinning)
            {
                lastActivateTime += Time.deltaTime;
                if(lastActivateTime > currentSpeed)
                {
                    // The pre-increment lets the index grow without limit while % 3 keeps the
                    // array index in 0..2, e.g. 2 becomes 3 and shows sprite 0.
                    sideResultImg.sprite = sideBetItem[++currentIndex % 3];
                    // Subtracting instead of zeroing keeps the surplus, e.g. 0.13 gathered at
                    // speed 0.11 leaves 0.02, so the pace stays even; at most one step happens per
                    // frame.
                    lastActivateTime -= currentSpeed;
                }
            }
        }
        public void SpinSideBet()
        {
            _isSpinning = true;
        }
        public void StopSideBet(string type)
        {
            _isSpinning = false;
            switch (type)
            {
                case "B":
                 currentIndex = 0;
                    break;

                case "T":
                 currentIndex = 1;
                    break;

                case "P":
                 currentIndex = 2;
                    break;
            }
            // If the letter matches no case, currentIndex keeps its spin value and % 3 shows the
            // sprite that was already on screen.
            sideResultImg.sprite = sideBetItem[currentIndex % 3];
        }
    }
}
