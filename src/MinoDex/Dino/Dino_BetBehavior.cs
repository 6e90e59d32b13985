/*
 * Wires the bet buttons to the pool view, so a click selects that bet index unless this player's
 * gun is missing or locked. UpdateBetAmountIndex lights only the highlight at the given index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Dino
{
    public class Dino_BetBehavior : MonoBehaviour
    {
        public Dino_PoolView pv;
        public Button[] betButton;
        public Image[] selectionHighlight;

        void OnEnable()
        {
            for (int i = 0; i < betButton.Length; i++)
            {
                // Copying i into a local gives each lambda its own index; if the loop variable
                // were captured instead, each button could report the same final value.
                int index = i;
                betButton[i].onClick.AddListener(() => OnClickButton(index));
            }
        }

        void OnDisable()
        {
            foreach (var btn in betButton)
            {
                // Removes the runtime listeners added in OnEnable, so enabling again does not
                // stack duplicate handlers.
                btn.onClick.RemoveAllListeners();
            }
        }

        void OnClickButton(int i)
        {
            if (pv.GetGunView(pv.thisPlayerId) == null)
            {
                return;
            }

            if (!pv.GetGunView(pv.thisPlayerId).isBetLocked)
            {
                pv.PlayerSelectBetAmountIndex(i);
            }
        }

        public void UpdateBetAmountIndex(int index)
        {
            for (int i = 0; i < selectionHighlight.Length; i++)
            {
                selectionHighlight[i].gameObject.SetActive(i == index);
            }
        }
    }
}
