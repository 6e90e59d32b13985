/*
 * Keeps a standalone window at a 16:9 ratio and at least 1024x576. ReapplyIfScreenResized compares
 * a hash of the current size with the last applied one. ApplyScreenRatio clamps the size and
 * recomputes the height from the width.
 */
using UnityEngine;

namespace ValbeTia.Utils
{
	public class StandaloneScreenHelper
	{
		private const int DEFAULT_WIDTH = 1024;
		private const int DEFAULT_HEIGHT = 576;

		/// <summary>
		/// Starts at 0, so the first ReapplyIfScreenResized call always reapplies.
		/// </summary>
		private int lastScreenResolution;

		public void SetResolution()
		{
		}

		public void ReapplyIfScreenResized()
		{
			var result = (lastScreenResolution != GetScreenResolutionHash(Screen.width, Screen.height));
			if (result == true)
			{
				Debug.Log("Screen size was adjusted: " + lastScreenResolution + " - " + Screen.width + " - " + Screen.height);
				ApplyScreenRatio();
			}
		}

		private void ApplyScreenRatio()
		{
			int reqWidth = (Screen.width < DEFAULT_WIDTH) ? DEFAULT_WIDTH : Screen.width;
			int reqHeight = (Screen.height < DEFAULT_HEIGHT) ? DEFAULT_HEIGHT : Screen.height;

			// For 1280x800, 1280*9=11520 differs from 800*16=12800, so the height becomes
			// ceil(1280/16*9)=720 and the window is set to 1280x720, not fullscreen.
			if (reqWidth * 9 != reqHeight * 16)
			{
				int newHeight = Mathf.CeilToInt(reqWidth / 16f * 9);

				Screen.SetResolution(reqWidth, newHeight, false);
				Debug.Log("Apply ScreenRatio Success: " + reqWidth + " - " + newHeight);
				lastScreenResolution = GetScreenResolutionHash(Screen.width, Screen.height);
			}
			else
			{
				Debug.Log("no new resolution to be applied");
			}
		}

		private int GetScreenResolutionHash(int width, int height)
		{
			// 1280x720 gives 12800720. Sizes stay distinct while the height is below 10000.
			int hash =   width * 10000 + height;
			return hash;
		}
	}
}
