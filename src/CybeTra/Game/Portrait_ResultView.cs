/*
 * Shows one of three result banners. Type 1 shows banker win, type 2 shows player win, and any
 * other value, including 0 or a negative number, shows tie. HideResultMode clears all three.
 */
using UnityEngine;

namespace CybeTra.Game
{
    public class Portrait_ResultView : MonoBehaviour
    {
        [SerializeField] private GameObject bankerWinObj;
        [SerializeField] private GameObject playerWinObj;
        [SerializeField] private GameObject tieObj;

        public void ShowResultMode(int type)
        {
            HideResultMode();
            if (type == 1)
            {
                bankerWinObj.SetActive(true);
                playerWinObj.SetActive(false);
                tieObj.SetActive(false);
            }
            else if (type == 2)
            {
                bankerWinObj.SetActive(false);
                playerWinObj.SetActive(true);
                tieObj.SetActive(false);
            }
            else
            {
                bankerWinObj.SetActive(false);
                playerWinObj.SetActive(false);
                tieObj.SetActive(true);
            }
        }

        public void HideResultMode()
        {
            bankerWinObj.SetActive(false);
            playerWinObj.SetActive(false);
            tieObj.SetActive(false);
        }
    }
}
