/*
 * Controls the mini score board: switching between the big road and the pearl road and sliding the
 * board up or down. Awake wires the three buttons and Start selects the big road. The two road
 * handlers are mirror images, and the expand button toggles a 95-unit vertical shift.
 */
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_MiniScoreBoardView : MonoBehaviour
    {
        //*
        //* Internal
        // Serialize Field
        [SerializeField] private GameObject miniScoreBoardContent;
        [SerializeField] private GameObject expandButton;
        [SerializeField] private GameObject bigRoadButton;
        [SerializeField] private GameObject pearlRoadButton;
        [SerializeField] private GameObject bigRoadContent;
        [SerializeField] private GameObject pearlRoadContent;
        [SerializeField] private GameObject extraRoadContent;
        [SerializeField] private GameObject bigRoadText;
        [SerializeField] private GameObject pearlRoadText;
        // External
        private Baccarat_SfxController sfxController;
        // Member variable
        private bool expand;

        //*
        //* Unity Function

        private void Awake()
        {
            sfxController = FindObjectOfType<Baccarat_SfxController>();
            expandButton.GetComponent<Button>().onClick.AddListener(ExpandSelected);
            bigRoadButton.GetComponent<Button>().onClick.AddListener(BigRoadSelected);
            pearlRoadButton.GetComponent<Button>().onClick.AddListener(PearlSelected);
        }

        /// <summary>
        /// Makes the big road the default view once the buttons are wired in Awake.
        /// </summary>
        private void Start()
        {
            // init 
            BigRoadSelected();
        }

        private void BigRoadSelected()
        {
            bigRoadContent.SetActive(true);
            pearlRoadContent.SetActive(false);
            // The active road's button is disabled so it cannot be selected again, and only the
            // other button stays clickable.
            bigRoadButton.GetComponent<Button>().interactable = false;
            pearlRoadButton.GetComponent<Button>().interactable = true;
            bigRoadText.GetComponent<Text>().color = new Color32(255, 255, 255, 255);
            // The inactive tab's label is drawn at alpha 180 of 255, while the active one is fully
            // opaque.
            pearlRoadText.GetComponent<Text>().color = new Color32(255, 255, 255, 180);
        }

        private void PearlSelected()
        {
            bigRoadContent.SetActive(false);
            pearlRoadContent.SetActive(true);
            bigRoadButton.GetComponent<Button>().interactable = true;
            pearlRoadButton.GetComponent<Button>().interactable = false;
            pearlRoadText.GetComponent<Text>().color = new Color32(255, 255, 255, 255);
            bigRoadText.GetComponent<Text>().color = new Color32(255, 255, 255, 180);
        }

        //*
        //* Event Callback

        private void ExpandSelected()
        {
            // expand starts false, so the first press moves the board up 95 units and the next
            // moves it back down. The shifts cancel out, and z is forced to 0 each time.
            if (expand)
            {
                sfxController.PlayRoadMapClose();
                expand = false;
                miniScoreBoardContent.transform.localPosition = new Vector3(miniScoreBoardContent.transform.localPosition.x,
                    miniScoreBoardContent.transform.localPosition.y - 95, 0f);
            }
            else
            {
                sfxController.PlayRoadMapOpen();
                expand = true;
                miniScoreBoardContent.transform.localPosition = new Vector3(miniScoreBoardContent.transform.localPosition.x,
                    miniScoreBoardContent.transform.localPosition.y + 95, 0f);
            }


        }

    }
}
