/*
 * Shows a paged paytable popup. Awake wires every next button to NextContent and every exit button
 * to HidePaytable. ShowPaytable opens on page 0, and NextContent cycles through the pages.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish {
    public class Fish_PaytableView : MonoBehaviour {

        [SerializeField]
        GameObject[] content;
        [SerializeField]
        GameObject[] nextButton;
        [SerializeField]
        GameObject[] exitButton;

        int page;

        void Awake() {
            foreach (GameObject go in nextButton) {
                go.GetComponent<Button>().onClick.AddListener(NextContent);
            }

            foreach (GameObject go in exitButton) {
                go.GetComponent<Button>().onClick.AddListener(HidePaytable);
            }
        }

        public void ShowPaytable() {
            gameObject.SetActive(true);
            foreach (GameObject go in content) {
                go.SetActive(false);
            }
            page = 0;
            // The content array needs at least one entry, because page 0 is always shown.
            content[page].SetActive(true);
        }

        public void HidePaytable() {
            gameObject.SetActive(false);
        }

        public void NextContent() {
            page++;
            // The page wraps after 1, so only the first two content entries are reached: 0, then
            // 1, then 0.
            if (page > 1) {
                page = 0;
            }
            foreach (GameObject go in content) {
                go.SetActive(false);
            }
            content[page].SetActive(true);
        }
    }
}
