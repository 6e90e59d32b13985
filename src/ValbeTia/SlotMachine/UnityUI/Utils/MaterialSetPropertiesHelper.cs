/*
 * Sets the float shader property named propertiesKey on the CanvasRenderer's material, doing
 * nothing when the renderer or its material is null.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class MaterialSetPropertiesHelper : MonoBehaviour
    {
        [SerializeField]
        private string propertiesKey;
        [SerializeField]
        private CanvasRenderer canvasRenderer;

        public void ExecuteSetFloat(float value)
        {
            if (canvasRenderer != null && canvasRenderer.GetMaterial() != null)
            {
                canvasRenderer.GetMaterial().SetFloat(propertiesKey, value);
            }
        }
    }
}
