/*
 * Wraps a SpriteRenderer so its sprite, alpha and mask interaction can be set through
 * single-argument or parameterless public methods, such as from UnityEvents. If no renderer is
 * assigned, Awake falls back to the one on the same GameObject.
 */
using ValbeTia.SlotMachine.UnityUI.Reel;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SpriteRendererHelper : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer spriteRenderer;

        private void Awake()
        {
            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
        }

        public void SetSprite(Sprite sprite)
        {
            spriteRenderer.sprite = sprite;
        }

        public void SetAlpha(float alpha)
        {
            // Color is a struct, so a new Color is built from the current red, green and blue
            // channels. Only alpha is replaced; for example, an alpha of 0.5 keeps the tint and
            // halves the opacity.
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
        }

        /// <summary>
        /// With this mode the sprite draws only where a sprite mask covers it; the Outside variant
        /// inverts that, and None ignores masks.
        /// </summary>
        public void SetMaskInteactionInside()
        {
            spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        }

        public void SetMaskInteractionOutside()
        {
            spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
        }

        public void SetMaskInteractionNone()
        {
            spriteRenderer.maskInteraction = SpriteMaskInteraction.None;
        }
    }
}
