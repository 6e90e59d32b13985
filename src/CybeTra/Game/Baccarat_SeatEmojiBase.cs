// Shared part of missing project classes (a base written with them, not in the code): the chat bubbles over the seats, shared by the landscape and portrait emoji managers.
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    /// <summary>
    /// A chat message is "[seat,emoji,null]" or "[seat,null,dialog]" (emoji and dialog count from
    /// 1). The bubble of that seat shows the emoji sprite or the dialog line for displaySeconds;
    /// the local player's own messages use myBubble. seatBubbles[i] belongs to seat i + 1.
    /// </summary>
    public abstract class Baccarat_SeatEmojiBase : MonoBehaviour
    {
        [SerializeField] protected GameObject[] seatBubbles;
        [SerializeField] protected GameObject myBubble;
        [SerializeField] protected Sprite[] emojiSprites;
        [SerializeField] protected string[] dialogLines = { "Hello!", "Good luck!", "Nice!", "Hurry up!", "Thank you!", "Bye!" };
        [SerializeField] protected float displaySeconds = 3f;

        protected int mySeat;
        private readonly Dictionary<GameObject, Coroutine> hiding = new Dictionary<GameObject, Coroutine>();

        public int LastSeat { get; private set; }
        public int LastEmoji { get; private set; }
        public int LastDialog { get; private set; }

        public void InsertMySeat(int seatId)
        {
            mySeat = seatId;
        }

        /// <summary>
        /// seatId is the local player's seat (the caller's), used to pick the own bubble.
        /// </summary>
        public void ReceiveMessage(string message, int seatId)
        {
            if (seatId != 0)
            {
                mySeat = seatId;
            }
            JSONNode node = JSON.Parse(message);
            if (node == null || node.AsArray == null || node.Count < 3)
            {
                Debug.LogWarning("Baccarat: unreadable chat " + message);
                return;
            }
            int seat = node[0].AsInt;
            LastSeat = seat;
            LastEmoji = node[1].IsNull ? 0 : node[1].AsInt;
            LastDialog = node[2].IsNull ? 0 : node[2].AsInt;

            GameObject bubble = seat == mySeat ? myBubble : seat >= 1 && seat <= seatBubbles.Length ? seatBubbles[seat - 1] : null;
            if (bubble == null)
            {
                return;
            }
            bubble.SetActive(true);
            Image emojiImage = bubble.GetComponentInChildren<Image>(true);
            Text dialogText = bubble.GetComponentInChildren<Text>(true);
            if (emojiImage != null)
            {
                emojiImage.gameObject.SetActive(LastEmoji > 0);
                if (LastEmoji > 0 && emojiSprites != null && LastEmoji <= emojiSprites.Length)
                {
                    emojiImage.sprite = emojiSprites[LastEmoji - 1];
                }
            }
            if (dialogText != null)
            {
                dialogText.gameObject.SetActive(LastDialog > 0);
                dialogText.text = LastDialog > 0 && LastDialog <= dialogLines.Length ? dialogLines[LastDialog - 1] : string.Empty;
            }

            Coroutine running;
            if (hiding.TryGetValue(bubble, out running) && running != null)
            {
                StopCoroutine(running);
            }
            if (gameObject.activeInHierarchy)
            {
                hiding[bubble] = StartCoroutine(HideLater(bubble));
            }
        }

        private IEnumerator HideLater(GameObject bubble)
        {
            yield return new WaitForSeconds(displaySeconds);
            bubble.SetActive(false);
            hiding.Remove(bubble);
        }
    }
}
