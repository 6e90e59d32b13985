/*
 * Two-page guide popup: Show always opens on the first page, the next button switches to the
 * second, and close hides it. It needs at least two entries in guideContent; any further entries
 * are never touched.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_GuideView : MonoBehaviour
    {
        [SerializeField] private GameObject[] guideContent;
        [SerializeField] private GameObject nextButton;
        [SerializeField] private GameObject closeBtn;
        private void Awake()
        {
            nextButton.GetComponent<Button>().onClick.AddListener(Next);
            closeBtn.GetComponent<Button>().onClick.AddListener(Hide);
        }
        public void Show()
        {
            guideContent[0].SetActive(true);
            guideContent[1].SetActive(false);
            gameObject.SetActive(true);
        }
        public void Next()
        {
            guideContent[0].SetActive(false);
            guideContent[1].SetActive(true);
        }
        public void Hide() => gameObject.SetActive(false);
    }
}
