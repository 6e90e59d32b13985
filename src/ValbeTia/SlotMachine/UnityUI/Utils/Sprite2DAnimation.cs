/*
 * Connects SpriteSwappingAnimation to a SpriteRenderer, found on this object when none is
 * assigned. It supplies the renderer's sprite and size for the default capture and writes each
 * frame's sprite and size back to it.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// Support 2D sprite animation
    /// </summary>
    public class Sprite2DAnimation : SpriteSwappingAnimation
    {
        [SerializeField] private SpriteRenderer spriteRenderer;


        protected override void OnInit()
        {
            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
        }

        /// <summary>
        /// Reads SpriteRenderer.size, the size Unity uses for sliced and tiled draw modes. Returns
        /// zero when no renderer is found.
        /// </summary>
        protected override Vector2 CaptureDefaultSize()
        {
            if (spriteRenderer != null)
            {
                return spriteRenderer.size;
            }

            return Vector2.zero;
        }

        protected override Sprite CaptureDefaultSprite()
        {
            if (spriteRenderer != null)
            {
                return spriteRenderer.sprite;
            }

            return null;
        }

        /// <summary>
        /// The base class calls this for each frame change, and with the default sprite on stop.
        /// </summary>
        protected override void ExecuteApplySprite(Sprite targetSprite)
        {
            spriteRenderer.sprite = targetSprite;
        }

        protected override void ExecuteSetSize(Vector2 targetSize)
        {
            spriteRenderer.size = targetSize;
        }

    }
}
