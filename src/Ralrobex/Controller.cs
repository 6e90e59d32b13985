/*
 * Runs a card-flip round. A press disables the card, rotates it 180 degrees around local Y over
 * 0.5 s and swaps to the front sprite halfway. When a rotation ends, the card's child named amount
 * is shown. Once presses reach card.Length the collect button appears. Collect scales the congratz
 * object up and disables the button, then after 3 seconds Reset restores rotation, sprite and
 * input on every card.
 */
using UnityEngine;

namespace Ralrobex
{
    public class Controller : MonoBehaviour
    {
        public GameObject[] card;
        public GameObject collectBtn;
        public GameObject congratzObject;

        public Sprite cardBack;
        public Sprite cardFront;

        private int click = 0;
        /// <summary>
        /// Captured from card[1] and applied to every card on reset, so all cards return to
        /// card[1]'s starting rotation.
        /// </summary>
        private Quaternion defaultRotation;

        void OnEnable()
        {
            card[1].GetComponent<tk2dUIItem>().OnClick += Card1Press;
            card[2].GetComponent<tk2dUIItem>().OnClick += Card2Press;
            card[0].GetComponent<tk2dUIItem>().OnClick += Card0Press;
            collectBtn.GetComponent<tk2dUIItem>().OnClick += ActiveCongratzBanner;
        }

        void OnDisable()
        {
            card[1].GetComponent<tk2dUIItem>().OnClick -= Card1Press;
            card[2].GetComponent<tk2dUIItem>().OnClick -= Card2Press;
            card[0].GetComponent<tk2dUIItem>().OnClick -= Card0Press;
            collectBtn.GetComponent<tk2dUIItem>().OnClick -= ActiveCongratzBanner;
        }

        private void Card0Press() { CardPress(0); }
        private void Card1Press() { CardPress(1); }
        private void Card2Press() { CardPress(2); }

        void Awake()
        {
            // Awake runs before OnEnable, so cards and button start in their reset state before
            // clicks are hooked up.
            defaultRotation = card[1].transform.localRotation;
            Reset();
        }

        void CardPress(int i)
        {
            Debug.Log("click: " + click);

            card[i].GetComponent<tk2dUIItem>().enabled = false;
            // Each pressed card disables itself, so in a round click stays below card.Length until
            // every card has been pressed once.
            if (click < card.Length)
            {
                LeanTween.rotateAroundLocal(card[i], new Vector3(0, 180, 0), 180, .5f).setOnComplete(() => { EnableContinueBtn(i); });
                LeanTween.delayedCall(card[i], .25f, () =>
                {
                    card[i].GetComponent<SpriteRenderer>().sprite = cardFront;
                });
            }
            click++;
        }

        void EnableContinueBtn(int i)
        {
            card[i].transform.Find("amount").gameObject.SetActive(true);

            // click is read when a rotation ends, not when the card is pressed, so if all cards
            // are pressed within 0.5 s the button can appear as soon as the first flip finishes.
            if (click >= card.Length)
            {
                collectBtn.SetActive(true);
            }
        }

        void ActiveCongratzBanner()
        {
            LeanTween.scaleY(congratzObject, 1, .5f).setEase(LeanTweenType.easeInBack);
            // Blocks repeat collects during the 3 second wait; Reset enables it again.
            collectBtn.GetComponent<tk2dUIItem>().enabled = false;
            LeanTween.delayedCall(gameObject, 3f, Reset);
        }

        void Reset()
        {
            click = 0;
            // A Y scale of 0 hides the banner until ActiveCongratzBanner scales it back to 1.
            congratzObject.transform.localScale = new Vector3(1, 0, 1);
            collectBtn.GetComponent<tk2dUIItem>().enabled = true;
            collectBtn.SetActive(false);

            for (int i = 0; i < card.Length; i++)
            {
                card[i].transform.Find("amount").gameObject.SetActive(false);
                card[i].transform.localRotation = defaultRotation;
                card[i].GetComponent<SpriteRenderer>().sprite = cardBack;
                card[i].GetComponent<tk2dUIItem>().enabled = true;
            }
        }
    }
}
