// Project class (was missing): a button that shows an on or an off look (the music and sound-effect switches of the settings popup).
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex
{
    /// <summary>
    /// Clicking raises onClick like any Button; the owner decides the new state and sets IsOn,
    /// which shows onGraphic or offGraphic.
    /// </summary>
    public class ToggleButton : Button
    {
        [SerializeField] private GameObject onGraphic;
        [SerializeField] private GameObject offGraphic;

        private bool isOn;

        public bool IsOn
        {
            get { return isOn; }
            set
            {
                isOn = value;

                if (onGraphic != null)
                {
                    onGraphic.SetActive(value);
                }

                if (offGraphic != null)
                {
                    offGraphic.SetActive(!value);
                }
            }
        }
    }
}
