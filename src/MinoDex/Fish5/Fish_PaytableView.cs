/*
 * Paytable panel shown and hidden by toggling its own GameObject. Awake wires the exit button to
 * HidePaytable, and ShowPaytable is called from outside.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MinoDex.Fish5
{
    public class Fish_PaytableView : MonoBehaviour
    {
        [SerializeField] private GameObject exitButton;

        void Awake()
        {
            exitButton.GetComponent<Button>().onClick.AddListener(HidePaytable);
        }

        public void ShowPaytable()
        {
            this.gameObject.SetActive(true);
        }

        public void HidePaytable()
        {
            this.gameObject.SetActive(false);
        }
    }
}
