/*
 * Extension helpers for Unity UI and textures. They copy one RectTransform or Transform onto
 * another, show or hide a CanvasGroup instantly or with a LeanTween fade and scale, jump a
 * ScrollRect to an edge, force a LayoutGroup to rebuild, and convert textures. The methods work
 * independently, except that EnableCanvasGroup hands off to EnableCanvasGroupWithTransition when
 * tween is true. None of them keeps state between calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex
{
    public static class ExtensionMethod
    {
        /// <summary>
        /// Copies pivot, size and anchored position but not anchors, so the result matches the
        /// target only when both use the same anchors and parent space.
        /// </summary>
        public static void UpdateFollowRectTransform(this RectTransform _rectTrans, RectTransform _target)
        {
            _rectTrans.pivot = _target.pivot;
            _rectTrans.sizeDelta = _target.sizeDelta;
            _rectTrans.anchoredPosition = _target.anchoredPosition;
        }

        /// <summary>
        /// Uses world-space position and rotation; scale is left as it is.
        /// </summary>
        public static void UpdateFollowPosition(this Transform _transform, Transform _target)
        {
            _transform.position = _target.position;
            _transform.rotation = _target.rotation;
        }

        /// <summary>
        /// With _alphaOnly the group is shown or hidden visually but never takes input; for example
        /// (true, true) gives alpha 1 with raycasts and interaction off. When tween is true the
        /// transition uses its default 0.25 s and no callback.
        /// </summary>
        public static void EnableCanvasGroup(this CanvasGroup _rectTrans, bool _value = true, bool _alphaOnly = false, bool tween = false)
        {
            if (tween) { _rectTrans.EnableCanvasGroupWithTransition(_value, _alphaOnly); return; }
            _rectTrans.alpha = _value ? 1f : 0f;
            _rectTrans.blocksRaycasts = _alphaOnly ? false : _value;
            _rectTrans.interactable = _alphaOnly ? false : _value;
        }

        /// <summary>
        /// Input flags change at once while alpha and scale animate, so a hiding group stops taking
        /// clicks before it fades. Showing scales to one with an overshooting ease-out, and hiding
        /// eases in to zero. _onComplete is attached to the scale tween.
        /// </summary>
        public static void EnableCanvasGroupWithTransition(this CanvasGroup _rectTrans, bool _value, bool _alphaOnly = false, float _transitonDuration = 0.25f, Action _onComplete = null)
        {
            _rectTrans.blocksRaycasts = _alphaOnly ? false : _value;
            _rectTrans.interactable = _alphaOnly ? false : _value;
            LeanTween.alphaCanvas(_rectTrans, _value ? 1f : 0f, _transitonDuration);
            LeanTween.scale(_rectTrans.gameObject, _value ? Vector3.one : Vector3.zero, _transitonDuration).setEase(_value ? LeanTweenType.easeOutBack : LeanTweenType.easeInBack).setOnComplete(_onComplete);
        }

        public static void ScrollToTop(this ScrollRect _scrollRect)
        {
            // normalizedPosition runs from 0 to 1 on each axis, with y=1 at the top; x is also set
            // to the left edge.
            _scrollRect.normalizedPosition = new Vector2(0f, 1f);
        }

        public static void ScrollToBottom(this ScrollRect _scrollRect)
        {
            _scrollRect.normalizedPosition = new Vector2(0f, 0f);
        }

        public static void ScrollToLeft(this ScrollRect _scrollRect)
        {
            // (0,0) also puts the vertical axis at the bottom, the same value ScrollToBottom uses.
            _scrollRect.normalizedPosition = new Vector2(0f, 0f);
        }

        public static void ScrollToRight(this ScrollRect _scrollRect)
        {
            // y=0 means the vertical position goes to the bottom as well.
            _scrollRect.normalizedPosition = new Vector2(1f, 0f);
        }

        public static void Refresh(this LayoutGroup _layout)
        {
            // Turning the component off and on makes the layout group lay out its children again.
            _layout.enabled = false;
            _layout.enabled = true;
        }

        /// <summary>
        /// Returns an empty string for a null texture. Otherwise it JPG-encodes the texture, which
        /// must be readable for that, then Base64-encodes the bytes.
        /// </summary>
        public static string ToBase64String(this Texture2D _tex)
        {
            if (_tex == null)
            {
                return string.Empty;
            }

            byte[] textureBytes = _tex.EncodeToJPG();
            string result = Convert.ToBase64String(textureBytes);

            return result;
        }

        /// <summary>
        /// Produces a CPU-readable copy at least _minWidth by _minHeight, each side being the
        /// larger of texture and minimum. For example, a 100x300 texture with a 256x256 minimum
        /// becomes 256x300, stretched by the blit. Returns null for null input.
        /// </summary>
        public static Texture2D ToReadableTexture2D(this Texture2D _tex, int _minWidth, int _minHeight)
        {
            if (_tex == null)
            {
                return null;
            }

            int width = _tex.width > _minWidth ? _tex.width : _minWidth;
            int height = _tex.height > _minHeight ? _tex.height : _minHeight;

            RenderTexture renderTexture = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Linear);
            Graphics.Blit(_tex, renderTexture);
            // ReadPixels reads from the active render texture, so this must be set before it.
            RenderTexture.active = renderTexture;

            Texture2D readableTexture = new Texture2D(width, height);
            readableTexture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            // Apply uploads the read pixels so the new texture holds them on the GPU as well.
            readableTexture.Apply();

            RenderTexture.ReleaseTemporary(renderTexture);

            return readableTexture;
        }

        public static Material[] GetMaterials(this CanvasRenderer _renderer)
        {
            // One slot per material the renderer reports, filled by index.
            Material[] result = new Material[_renderer.materialCount];

            for (int i = 0; i < result.Length; i++)
            {
                result[i] = _renderer.GetMaterial(i);
            }

            return result;
        }
    }
}
