/*
 * Sets the alpha of child SpriteRenderers under a holder, optionally only those with a given
 * object name. Each ApplyAlpha call rebuilds the renderer list, then rewrites each one's colour,
 * keeping its RGB.
 */
using System.Collections.Generic;
using UnityEngine;
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class Sprite2DHolderHelper : MonoBehaviour
    {
        [SerializeField] private Transform holderTransform;
        [SerializeField] private string specificName;

        private List<SpriteRenderer> renderers;

        private void Awake()
        {
            // Falls back to this object's own transform when no holder is assigned.
            if (holderTransform == null) holderTransform = this.transform;
            if (renderers == null) CaptureCandidates();
        }

        void CaptureCandidates()
        {
            renderers = new List<SpriteRenderer>();
            // Includes the holder's own renderer. GetComponentsInChildren also searches the object
            // it is called on.
            SpriteRenderer[] res = holderTransform.GetComponentsInChildren<SpriteRenderer>();
            for (int lp = 0; lp < res.Length; lp++)
            {
                // A renderer is kept when specificName is empty or equals the renderer's object
                // name.
                if (specificName == string.Empty || res[lp].name == specificName) renderers.Add(res[lp]);
            }
        }

        public void ApplyAlpha(float targetAlpha)
        {
            // Rebuilt on every call, so children added or removed since Awake are reflected.
            CaptureCandidates();
            for (int lp = 0; lp < renderers.Count; lp++)
            {
                SpriteRenderer target = renderers[lp];
                target.color = new Color(target.color.r, target.color.g, target.color.b, targetAlpha);
            }
        }
    }
}
