using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PayTable
{
	/// <summary>
	/// Handling the pay line highlight display.
	/// </summary>
	public class PaytableLineIndicator : MonoBehaviour 
	{
		/// <summary>
		/// The pay line display object.
		/// </summary>
		public GameObject[] winLine;       // show Line WhenWin
		/// <summary>
		/// Temp cache for <see cref="Image"/> to dim.
		/// </summary>
		private Image[] lineImages;

		/// <summary>
		/// Activates the win line pattern & dim others.
		/// </summary>
		/// <param name="lineIndexes">Line indexes.</param>
		public void ActivateWinLinePattern(int[] lineIndexes)
		{
			// Every line is restored to full opacity first, so lines dimmed by an earlier result
			// do not stay dimmed.
			DeactiveWinIndicator();

			//record the line indicator need to dim
			System.Collections.Generic.List<int> arrLineList = new System.Collections.Generic.List<int>();

			for (int j = 0; j < winLine.Length; j++)
			{
				bool contains = false;

				//check if the winningLine index is among the lineIndexes
				for (int i = 0; i < lineIndexes.Length; i++)
				{
					if (j == lineIndexes[i])
					{
						contains = true;
					}
				}

				if (contains == false)
				{
					// Lines that are not in lineIndexes are collected for dimming; indexes outside
					// the range of winLine are simply ignored.
					arrLineList.Add(j);
				}
			}

			//dim targeted pay line indications.
			for (int i = 0; i < arrLineList.Count; i++)
			{
				// Every line object must have a child named "Image_Bg"; otherwise Find returns
				// null and this call throws.
				lineImages = winLine [arrLineList [i]].transform.Find ("Image_Bg").GetComponentsInChildren<Image> ();

				foreach (Image img in lineImages) 
				{
					// Only the alpha changes; the RGB channels are kept as they are.
					img.color = new Color (img.color.r, img.color.g, img.color.b, 0.2f);
				}
			}
		}

		/// <summary>
		/// Deactives all indicator.
		/// </summary>
		public void DeactiveWinIndicator()
		{
			for (int j = 0; j < winLine.Length; j++)
			{
				lineImages = winLine [j].transform.Find ("Image_Bg").GetComponentsInChildren<Image> ();

				foreach (Image img in lineImages) 
				{
					img.color = new Color (img.color.r, img.color.g, img.color.b, 1f);
				}
			}
		}
	}
}
