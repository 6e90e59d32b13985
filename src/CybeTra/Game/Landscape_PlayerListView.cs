/*
 * A single row in the player list. InsertData fills in the name, formatted credit, currency flag
 * and seat id, and keeps the avatar URL. LoadImage downloads that URL and shows it in the
 * RawImage. The download starts right away if the row is active, otherwise OnEnable starts it once
 * the row becomes active. GetSeatId lets the list manager find the row when removing a player.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_PlayerListView : MonoBehaviour
    {
        //**
        //* Internal
        // Serialize Field
        [SerializeField] private GameObject playerNameObj;
        [SerializeField] private RawImage avatarObj;
        [SerializeField] private GameObject flagObj;
        [SerializeField] private GameObject playerBalanceObj;
        [SerializeField] private SpriteController spriteController;
        // Member variable
        int seatId;
        /// <summary>
        /// An empty link means no avatar download is started.
        /// </summary>
        string avatarLink = string.Empty;

        public void InsertData(Baccarat_GamePlayerData playerData)
        {
            playerNameObj.GetComponent<Text>().text = playerData._userName;
            playerBalanceObj.GetComponent<Text>().text = AmtDisplayCalculation.SplitAmount(playerData._credit); ;
            seatId = playerData._seatId;
            avatarLink = playerData._avatarLink;
            flagObj.GetComponent<Image>().sprite = spriteController.CheckFlagSprite(playerData._currency);
            // Coroutines cannot start on an inactive object, so an inactive row waits for OnEnable
            // to load the image.
            if (!string.IsNullOrEmpty(avatarLink) && gameObject.activeInHierarchy)
            {
                StartCoroutine(LoadImage(avatarLink));
            }
        }

        /// <summary>
        /// Runs again every time the row is enabled, so the avatar is downloaded again on each
        /// reactivation.
        /// </summary>
        private void OnEnable()
        {
            if (!string.IsNullOrEmpty(avatarLink))
            {
                StartCoroutine(LoadImage(avatarLink));
            }
        }

        IEnumerator LoadImage(string url)
        {
            using (WWW www = new WWW(url))
            {
                // Waits for the download to finish before the texture is read.
                yield return www;
                avatarObj.texture = www.texture;
                avatarObj.texture.filterMode = FilterMode.Bilinear;
                // Resizes the RawImage to the pixel size of the downloaded texture.
                avatarObj.SetNativeSize();
            }
        }

        public int GetSeatId()
        {
            return seatId;
        }
    }
}
