/*
 * Emoji and dialog picker for the local seat. Awake binds each emoji and dialog button to a send
 * call carrying its 1-based position, and the seat id comes from UpdateSeat. A send formats a
 * bracketed text message, passes it to the data manager found in the scene, hides the picker and
 * plays the close sound.
 */
using UnityEngine;
using UnityEngine.UI;
using CybeTra.Sound;

namespace CybeTra.Game
{
    public class Landscape_EmojiView : MonoBehaviour
    {
        [SerializeField] private GameObject closeButton;
        [SerializeField] private GameObject[] emojiButton;
        [SerializeField] private GameObject[] dialogButton;
        private int seatId;

        private void Awake()
        {
            for (int i = 0; i < emojiButton.Length; i++)
            {
                // Copying i into a per-iteration local gives each lambda its own value; capturing
                // i directly would give every button the value i has after the loop. Button 0
                // sends 1.
                int index = i + 1;
                emojiButton[i].GetComponent<Button>().onClick.AddListener(() => { SendEmoji(index); });
            }
            for (int i = 0; i < dialogButton.Length; i++)
            {
                int index = i + 1;
                dialogButton[i].GetComponent<Button>().onClick.AddListener(() => { SendDialog(index); });
            }
            closeButton.GetComponent<Button>().onClick.AddListener(Hide);
        }
        public void UpdateSeat(int seatId) => this.seatId = seatId;
        public void Show()
        {
            Baccarat_SfxController sfxController = FindObjectOfType<Baccarat_SfxController>();
            sfxController.PlayChatBtn();
            gameObject.SetActive(true);
        }
        public void Hide() => gameObject.SetActive(false);
        public void SendEmoji(int value)
        {
            // seatId stays 0 until UpdateSeat is called, and sends are dropped while it is 0.
            if (seatId == 0)
            {
                return;
            }
            // For seat 3 and the first emoji this builds "[3,1,null]"; SendDialog puts the value
            // in the third slot instead.
            string message = "[" + seatId + "," + value + ",null]";
            Baccarat_DataManager dataManager = FindObjectOfType<Baccarat_DataManager>();
            dataManager.OnRequestSendMessage(message);
            gameObject.SetActive(false);
            Baccarat_SfxController sfxController = FindObjectOfType<Baccarat_SfxController>();
            sfxController.PlayClosePopUp();
        }
        public void SendDialog(int value)
        {
            if (seatId == 0)
            {
                return;
            }
            string message = "[" + seatId + ", null ," + value + "]";
            Baccarat_DataManager dataManager = FindObjectOfType<Baccarat_DataManager>();
            dataManager.OnRequestSendMessage(message);
            gameObject.SetActive(false);
            Baccarat_SfxController sfxController = FindObjectOfType<Baccarat_SfxController>();
            sfxController.PlayClosePopUp();
        }
    }
}
