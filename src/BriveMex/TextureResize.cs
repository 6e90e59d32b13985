// Project class (was missing): resizes a Texture2D in place with bilinear sampling.
using UnityEngine;

namespace BriveMex
{
    public static class TextureResize
    {
        /// <summary>
        /// Resamples the pixels into a new newWidth × newHeight array, then resizes the texture and
        /// writes that array back. The source pixels are read first because the result is computed
        /// only from them.
        /// </summary>
        public static void Bilinear(Texture2D texture, int newWidth, int newHeight)
        {
            Color[] source = texture.GetPixels();
            int width = texture.width;
            int height = texture.height;
            Color[] result = new Color[newWidth * newHeight];

            // Each target pixel samples the source at the same relative position.
            float ratioX = newWidth > 1 ? (float)(width - 1) / (newWidth - 1) : 0f;
            // Corners map to corners. Width 4 to newWidth 7 gives ratioX 3/6 = 0.5, so x = 3
            // samples 1.5, which blends columns 1 and 2 with fx 0.5. A target size of 1 uses ratio
            // 0 and samples only row or column 0.
            float ratioY = newHeight > 1 ? (float)(height - 1) / (newHeight - 1) : 0f;

            for (int y = 0; y < newHeight; y++)
            {
                float sourceY = y * ratioY;
                int y0 = Mathf.FloorToInt(sourceY);
                // On the last row sourceY equals height - 1, so y1 is clamped to that row and fy
                // is 0.
                int y1 = Mathf.Min(y0 + 1, height - 1);
                float fy = sourceY - y0;

                for (int x = 0; x < newWidth; x++)
                {
                    float sourceX = x * ratioX;
                    int x0 = Mathf.FloorToInt(sourceX);
                    int x1 = Mathf.Min(x0 + 1, width - 1);
                    float fx = sourceX - x0;

                    Color bottom = Color.LerpUnclamped(source[y0 * width + x0], source[y0 * width + x1], fx);
                    Color top = Color.LerpUnclamped(source[y1 * width + x0], source[y1 * width + x1], fx);
                    result[y * newWidth + x] = Color.LerpUnclamped(bottom, top, fy);
                }
            }

            // SetPixels needs an array of the new size, so Resize must come before it; Apply then
            // uploads the written pixels.
            texture.Resize(newWidth, newHeight);
            texture.SetPixels(result);
            texture.Apply();
        }
    }
}
