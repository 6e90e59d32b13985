// Project class (was missing): lays the mini-game buttons out on a circle that opens and closes around the menu button.
using UnityEngine;

namespace BriveMex.Game.MiniGame
{
    public class RadialMenuController : MonoBehaviour
    {
        [SerializeField] private float radius = 150f;
        [SerializeField] private float startAngle = 90f;
        [SerializeField] private float spreadAngle = 360f;

        private GameObject[] items = new GameObject[0];
        private bool isOpen;

        public bool IsOpen { get { return isOpen; } }

        /// <summary>
        /// Makes room for count items, spread evenly over spreadAngle from startAngle.
        /// </summary>
        public void InitRadialMenu(int count)
        {
            items = new GameObject[count];
            isOpen = false;
        }

        /// <summary>
        /// Puts item in slot index as a child of the menu, so the item's clicks reach
        /// OnRadialChildButtonClicked.
        /// </summary>
        public void AddItem(int index, GameObject item)
        {
            items[index] = item;
            item.transform.SetParent(transform, false);
            Place(index);
        }

        public void Toggle()
        {
            SetOpen(!isOpen);
        }

        public void SetOpen(bool open)
        {
            isOpen = open;

            for (int i = 0; i < items.Length; i++)
            {
                Place(i);
            }
        }

        /// <summary>
        /// Sent upwards by a mini-game button when clicked: the menu closes behind the game's popup.
        /// </summary>
        private void OnRadialChildButtonClicked()
        {
            SetOpen(false);
        }

        private void Place(int index)
        {
            GameObject item = items[index];

            if (item == null)
            {
                return;
            }

            // A full circle has as many gaps as items; a partial arc has one gap fewer.
            int gaps = Mathf.Approximately(spreadAngle, 360f) ? items.Length : Mathf.Max(1, items.Length - 1);
            float angle = (startAngle + spreadAngle * index / gaps) * Mathf.Deg2Rad;

            item.transform.localPosition = isOpen ? new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0f) : Vector3.zero;
            // Closed items shrink away but stay active, so their downloads keep running.
            item.transform.localScale = isOpen ? Vector3.one : Vector3.zero;
        }
    }
}
