/*
 * Keeps the side list of players at the table. InsertPlayer adds a row for a player and
 * RemovePlayer deletes the first row with a given seat id. Each of these recounts the rows,
 * updates the "online" label in both languages and passes the count to the bottom view. Reset
 * empties the list, Show opens the popup with the last count, and the background and close button
 * both hide it.
 */
using UnityEngine;
using UnityEngine.UI;
using CybeTra.Sound;

namespace CybeTra.Game
{
    public class Landscape_PlayerListManager : MonoBehaviour
    {
        //**
        //* Internal
        // Serialize Field
        [SerializeField] private GameObject background;
        [SerializeField] private GameObject closeBtn;
        [SerializeField] private GameObject totalPlayerText;
        [SerializeField] private GameObject sidePlayer;
        [SerializeField] private GameObject scrollContent;
        [SerializeField] private Landscape_BottomView bottomView;

        // Member variable
        int totalPlayer;

        //**
        //* Unity Function

        private void Awake()
        {
            background.GetComponent<Button>().onClick.AddListener(Hide);
            closeBtn.GetComponent<Button>().onClick.AddListener(Hide);
        }

        //**
        //* Public Friend Function
        // Show / Hide
        public void Show()
        {
            // Uses the count stored by the last insert, remove or reset rather than counting rows
            // again.
            gameObject.SetActive(true);
            totalPlayerText.GetComponent<WelleNia.Localization.UILocalization>().englishText = totalPlayer + " online";
            totalPlayerText.GetComponent<WelleNia.Localization.UILocalization>().chineseText = totalPlayer + " 在线";
            totalPlayerText.GetComponent<WelleNia.Localization.UILocalization>().ReceiveLocalization();
            Baccarat_SfxController sfxController = FindObjectOfType<Baccarat_SfxController>();
            sfxController.PlayPopUp();
        }
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, so the child count would still include the
        /// old rows here; the total is therefore set to 0 directly.
        /// </summary>
        public void Reset()
        {
            foreach (Transform tran in scrollContent.transform)
            {
                Destroy(tran.gameObject);
            }
            totalPlayer = 0;
            totalPlayerText.GetComponent<WelleNia.Localization.UILocalization>().englishText = totalPlayer + " online";
            totalPlayerText.GetComponent<WelleNia.Localization.UILocalization>().chineseText = totalPlayer + " 在线";
            totalPlayerText.GetComponent<WelleNia.Localization.UILocalization>().ReceiveLocalization();
        }

        public void InsertPlayer(Baccarat_GamePlayerData playerData)
        {
            // The sidePlayer template is cloned, activated and put under the scroll content at
            // unit scale before it is filled.
            GameObject p = Instantiate(sidePlayer);
            p.SetActive(true);
            p.transform.SetParent(scrollContent.transform);
            p.transform.localPosition = new Vector3(0f, 0f, 0f);
            p.transform.localScale = new Vector3(1f, 1f, 1f);
            p.GetComponent<Landscape_PlayerListView>().InsertData(playerData);

            // Counted after the new row is parented, so it includes the new player.
            totalPlayer = scrollContent.transform.childCount;
            totalPlayerText.GetComponent<WelleNia.Localization.UILocalization>().englishText = totalPlayer + " online";
            totalPlayerText.GetComponent<WelleNia.Localization.UILocalization>().chineseText = totalPlayer + " 在线";
            totalPlayerText.GetComponent<WelleNia.Localization.UILocalization>().ReceiveLocalization();
            bottomView.UpdatePlayerAmount(totalPlayer);

        }

        public void RemovePlayer(int seatId)
        {
            foreach (Transform tran in scrollContent.transform)
            {
                if (tran.GetComponent<Landscape_PlayerListView>().GetSeatId() == seatId)
                {
                    Destroy(tran.gameObject);
                    // Destroy only happens at the end of the frame, so the row is detached now to
                    // keep it out of the child count below. The loop stops at once, so at most one
                    // row per seat is removed.
                    tran.SetParent(null);
                    break;
                }
            }
            totalPlayer = scrollContent.transform.childCount;
            totalPlayerText.GetComponent<WelleNia.Localization.UILocalization>().englishText = totalPlayer + " online";
            totalPlayerText.GetComponent<WelleNia.Localization.UILocalization>().chineseText = totalPlayer + " 在线";
            totalPlayerText.GetComponent<WelleNia.Localization.UILocalization>().ReceiveLocalization();
            bottomView.UpdatePlayerAmount(totalPlayer);
        }

    }
}
