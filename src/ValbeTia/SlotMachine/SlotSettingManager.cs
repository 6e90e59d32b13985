// Project class (was missing): the quick spin switch of the old slot framework's setting panel.
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The setting panel's toggles; the spin managers keep the quick spin toggle in step.
    /// </summary>
    public class SlotSettingManager : MonoBehaviour
    {
        public GameObject toggleQuickSpinObject;

        /// <summary>
        /// Shows a toggle as on or off: its child "On" / "Off" objects, or a uGUI Toggle on it.
        /// </summary>
        public void UpdateToggleButton(bool isOn, GameObject toggleObject)
        {
            if (toggleObject == null)
            {
                return;
            }

            UnityEngine.UI.Toggle toggle = toggleObject.GetComponent<UnityEngine.UI.Toggle>();
            if (toggle != null)
            {
                toggle.isOn = isOn;
            }

            Transform on = toggleObject.transform.Find("On");
            Transform off = toggleObject.transform.Find("Off");
            if (on != null)
            {
                on.gameObject.SetActive(isOn);
            }

            if (off != null)
            {
                off.gameObject.SetActive(!isOn);
            }
        }
    }
}
