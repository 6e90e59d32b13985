/*
 * Shows a two-page paytable popup that opens on the first page; next buttons step between the
 * pages and exit buttons close it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.BranoNex
{
    public class Fish_PaytableView : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] content;

        [SerializeField]
        private GameObject[] nextButton;

        [SerializeField]
        private GameObject[] exitButton;

        private int page;

        private void Awake()
        {
            foreach(GameObject btn in nextButton) {
                btn.GetComponent<Button>().onClick.AddListener(NextContent);
            }

            foreach(GameObject btn in exitButton) {
                btn.GetComponent<Button>().onClick.AddListener(HidePaytable);
            }
        }

        public void ShowPaytable() {
            gameObject.SetActive(true);
            foreach(GameObject content_ in content) {
                content_.SetActive(false);
            }
            // Each opening starts again from the first page.
            page = 0;
            content[page].SetActive(true);
        }

        public void HidePaytable() {
            gameObject.SetActive(false);
        }

        public void NextContent() {
            page++;
            // The page wraps after index 1, so only content[0] and content[1] are ever shown;
            // content needs at least two entries, and any extra entries stay hidden.
            if (page > 1) {
                page = 0;
            }
            foreach(GameObject content_ in content) {
                content_.SetActive(false);
            }
            content[page].SetActive(true);
        }
    }
}
