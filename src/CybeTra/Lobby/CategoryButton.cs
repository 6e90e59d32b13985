/*
 * Holds the off and on visuals of a lobby category button and shows only one of the pair at a
 * time.
 */
using UnityEngine;

namespace CybeTra.Lobby
{
    [System.Serializable]
    public class CategoryButton : PropertyAttribute
    {
        public GameObject button;
        public GameObject[] subButton; // 0 = Off | 1 = On
        /// <summary>
        /// subButton needs at least two elements, or this call throws.
        /// </summary>
        public void Active()
        {
            subButton[0].SetActive(false);
            subButton[1].SetActive(true);
        }
        public void Inactive()
        {
            subButton[0].SetActive(true);
            subButton[1].SetActive(false);
        }
    }
}
