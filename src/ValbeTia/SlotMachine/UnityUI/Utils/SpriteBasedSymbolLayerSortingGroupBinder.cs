/*
 * Forwards a sorting order to the SortingGroup on this object's grandparent. It does this only
 * when numberOfLayerDifferent is 2 and that grandparent has a SortingGroup; otherwise the call
 * does nothing.
 */
using ValbeTia.SlotMachine.UnityUI.Reel;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SpriteBasedSymbolLayerSortingGroupBinder : MonoBehaviour
    {
        [SerializeField]
        int numberOfLayerDifferent = 2;

        public void OnSortingOrderChanged(int targetLayer)
        {
            if (numberOfLayerDifferent == 2 &&
                transform.parent.parent.GetComponent<UnityEngine.Rendering.SortingGroup>() != null)
            {
                transform.parent.parent.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = targetLayer;
            }
        }
    }
}
