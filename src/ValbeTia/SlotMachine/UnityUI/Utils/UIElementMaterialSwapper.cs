/*
 * Swaps a Graphic's material to one chosen by index from an Inspector list.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class UIElementMaterialSwapper : MonoBehaviour
    {
        [SerializeField]
        private Graphic graphicElement;
        [SerializeField]
        private Material[] materials;

        public void SetMaterial(int index)
        {
            // A null list, or an index at or past its end, leaves the current material in place.
            if (materials != null && materials.Length > index)
            {
                graphicElement.material = materials[index];
            }
        }
    }
}
