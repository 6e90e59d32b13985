// Project class (was missing): the pay table of a Fenrivia slot game, opened and closed by the top panel's info button.
using UnityEngine;

namespace Fenrivia.Slot
{
    /// <summary>
    /// Sits on an active object of the game scene (BaseTopPanelMainView finds it at Start and
    /// hides its info button when there is none) and shows or hides the pay table panel.
    /// </summary>
    public class BasePaytableController : MonoBehaviour
    {
        [SerializeField] private GameObject paytablePanel;

        public virtual void ActivePayTable(bool isActive)
        {
            paytablePanel.SetActive(isActive);
        }
    }
}
