/*
 * Panel that hides itself when its close button is clicked and is shown by callers through Show.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_TopInfoView : MonoBehaviour
    {
        [SerializeField] private GameObject closeButton;

        private void Awake()
        {
            closeButton.GetComponent<Button>().onClick.AddListener(Hide);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
