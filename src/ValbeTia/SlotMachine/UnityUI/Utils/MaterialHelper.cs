/*
 * Changes material properties from events: alpha and texture offset on a referenced material, and
 * a named color on a renderer's material through MaterialColorSetter.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class MaterialHelper : MonoBehaviour
    {
        [Serializable]
        public class MaterialColorSetter
        {
            public Renderer targetRenderer;
            public string colorCodeKey;

            public void SetColor(Color value)
            {
                // An empty key is replaced with "_MainColor" and stored, so later calls reuse it.
                if (string.IsNullOrEmpty(colorCodeKey))
                {
                    colorCodeKey = "_MainColor";
                }
                // Renderer.material gives this renderer its own material instance, so the change
                // does not reach other renderers sharing the original.
                targetRenderer.material.SetColor(colorCodeKey, value);
            }
        }

        [SerializeField] private Material targetMaterial;
        [SerializeField] private MaterialColorSetter materialColorSetter = new MaterialColorSetter();

        public void SetMaterialToFullTransparent()
        {
            // Keeps the RGB channels and sets only alpha to 0. The change is made on the
            // referenced material itself, so every object using it is affected.
            Color finalColor = targetMaterial.color;
            finalColor.a = 0f;
            targetMaterial.color = finalColor;
        }

        public void SetYOffset(float value)
        {
            // Only the vertical offset of _MainTex changes; the current x offset is kept.
            targetMaterial.SetTextureOffset("_MainTex", new Vector2(targetMaterial.mainTextureOffset.x, value));
        }

        public void SetMaterialColor(Color value)
        {
            if (materialColorSetter != null)
            {
                materialColorSetter.SetColor(value);
            }
        }
    }
}
