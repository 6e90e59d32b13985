/*
 * Drives the win line display for this room. It dims and re-lights per-line number sprites, shows
 * line objects and lifts winning icons forward with a frame. It shows the line number, or the
 * total line count when no single line is shown, and swaps the line label sprite when the language
 * changes. Awake records the default positions of the line-number objects before base
 * initialisation, and ResetLineNumber restores them. A five-of-a-kind banner is shown for 3
 * seconds, and its 2 second return value tells the caller how long to wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	public class Room1600LineManager : LineManagerV3, ILanguageManager
	{
		private SlotMachineCore slotMachine;

		private Vector3 defaultLinePos1;
		private Vector3 defaultLinePos2;

		public GameObject[] lineNumberObject;
		/// <summary>
		/// These label sprites are hidden while a single line number is shown and are shown again
		/// on reset.
		/// </summary>
		public SpriteRenderer[] lineLanguageObject;
		/// <summary>
		/// Indexed by the integer value of the locale code in ChangeLanguage.
		/// </summary>
		public Sprite[] lineLangSprite;

		/// <summary>
		/// Every line-number sprite goes back to full alpha and every line object is hidden, with
		/// the number text reset to the total line count.
		/// </summary>
		protected override void DisableAllLines()
		{
			OnCleanUp();
			ResetLineNumber();
			
			for (int i = 0; i < reelsSymbols.Length; i++) 
			{
				if(reelsSymbols.Length > 0 && reelsSymbols[i] != null)
				{
					Color colorTemp = reelsSymbols[i].GetComponent<tk2dSprite>().color;
					reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(colorTemp.r, colorTemp.g, colorTemp.b, 1f);
				}

				if(reelsLine[i] != null)
				{
					reelsLine[i].SetActive(false);
				}
			}
		}

		protected override void Awake()
		{
			slotMachine = FindObjectOfType<SlotMachineCore>();

			// Only the first two line-number objects have their resting positions saved and
			// restored.
			defaultLinePos1 = lineNumberObject[0].transform.localPosition;
			defaultLinePos2 = lineNumberObject[1].transform.localPosition;

			base.Awake();

			fiveOfKind.SetActive(false);

			ValbeTia.Utils.LanguageManager.Register(this);
		}

		private void ResetLineNumber()
		{
			lineNumberObject[0].transform.localPosition = defaultLinePos1;
			lineNumberObject[1].transform.localPosition = defaultLinePos2;

			foreach(var number in lineNumberObject)
			{
				number.GetComponent<EasyFontTextMesh>().Text = slotMachine.TotalLines().ToString();
			}
			foreach(var text in lineLanguageObject)
			{
				text.gameObject.SetActive(true);
			}
		}

		protected override void ShowCurrentWinLine(int i)
		{
			UnityEngine.Debug.Log("Show Current Win Line "+i);

			// Every line-number sprite except the shown line drops to alpha 0.5. For index i, line
			// i is activated and the numbers show i+1, so index 0 displays "1", raised to y 0.268.
			for (int j = 0; j < reelsSymbols.Length; j++) 
			{
				// ensure not to dim win symbol
				if(reelsSymbols.Length > 0 && reelsSymbols[j] != null && j != i)
				{
					Color colorTemp = reelsSymbols[j].GetComponent<tk2dSprite>().color;
					reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(colorTemp.r, colorTemp.g, colorTemp.b, 0.5f);
				}

				if(reelsLine != null && reelsLine.Length > 0)
				{
					reelsLine[i].SetActive(true);

					foreach(var number in lineNumberObject)
					{
						number.transform.localPosition = new Vector3(number.transform.localPosition.x, 0.268f, number.transform.localPosition.z);
						number.GetComponent<EasyFontTextMesh>().Text = (i+1).ToString();
					}
					foreach(var text in lineLanguageObject)
					{
						text.gameObject.SetActive(false);
					}
				}
			}
		}

		protected override void DisplayAllWinLine(System.Collections.Generic.List<WinningLine> winningLineList)
		{
			// Nothing is shown when no of-a-kind count is recorded for the spin.
			if(currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0)
				return;

			List<SlotIconManager> iconsList = new List<SlotIconManager>();
			UnityEngine.Debug.Log("Total Win line count: "+ winLines.Count);

			// First dims every line number, then restores full alpha and the line object only for
			// winning lines when UseNumberGlow is set.
			for (int i = 0; i < reelsSymbols.Length; i++) 
			{
				if(reelsSymbols.Length > 0 && reelsSymbols[i] != null)
				{
					Color colorTemp = reelsSymbols[i].GetComponent<tk2dSprite>().color;
					reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(colorTemp.r, colorTemp.g, colorTemp.b, 0.5f);
				}
			}

			foreach(var lineRef in winningLineList)
			{
				iconsList.Clear();
				int currentLineIndex = lineRef.Line;

				if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[currentLineIndex] != null)
				{
					Color colorTemp = reelsSymbols[currentLineIndex].GetComponent<tk2dSprite>().color;
					reelsSymbols[currentLineIndex].GetComponent<tk2dSprite>().color = new Color(colorTemp.r, colorTemp.g, colorTemp.b, 1f);
					
					reelsLine[currentLineIndex].SetActive(true);
				}

				iconsList = GetHitSymbolsToAnimate(currentLineIndex, lineRef.NumberOfSymbol, lineRef.Direction);
				
				AdditionalIconAnimation(iconsList, currentLineIndex, true);

			}
		}

		protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
		{
			foreach(var icon in iconList)
			{
				// Moves the icon 1 unit toward the camera from its original position rather than
				// from its current one, so repeated calls do not stack.
				var zPos = -1f;
				icon.transform.localPosition = icon.OriginalPosition + (Vector3.forward * zPos) ;

				Transform frameObj = icon.transform.Find("frame");
				// Icons numbered 201 and 202 are lifted but get no frame.
				if(frameObj != null && icon.Icon != 201 && icon.Icon != 202)
				{
					frameObj.gameObject.SetActive(true);
				}
			}
		}
		
		protected override void StopAllAdditionalIconAnimation()
		{
			// Searches the whole scene, so icons outside these reels are reset as well.
			var iconsFound = FindObjectsOfType<SlotIconManager>();
			foreach(var icon in iconsFound)
			{
				icon.transform.localPosition = icon.OriginalPosition;
				
				Transform frameObj = icon.transform.Find("frame");
				if(frameObj != null)
				{
					frameObj.gameObject.SetActive(false);
				}
			}
		}
	
		public override void ResetLineChecking()
		{
			base.ResetLineChecking();
			for(int i = 0; i < currentSlotMachine.Cols(); i++)
			{
				for(int j=0; j <currentSlotMachine.Rows(); j++)
				{
					reels[i][j].transform.Find("frame").gameObject.SetActive(false);
				}
			}
		}
		
		protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
		{
			UnityEngine.Debug.Log("show pay out text");
			base.AdditionalLineAnimation(lineReference, winningLine);
			payout.DisplayPayoutAt(lineReference, winningLine);
		}

		protected override float WinlineShowDelay()
		{
			return 3f;
		}

		protected override float FiveOfKindAnimation()
		{
			fiveOfKind.SetActive(true);
			fiveOfKind.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
			// The banner stays for 3 s, while the 2 s return value becomes the caller's wait
			// before the count-up or big win.
			StartCoroutine(StopFiveAnimation(3f));

			return 2f;
		}

		public override float  CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
		{
			// Returns 0 when the count is not 5 or no banner object exists, so the caller does not
			// wait.
			if(currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
			{
				return FiveOfKindAnimation();
			}
			return 0;
		}

		private IEnumerator StopFiveAnimation(float time)
		{
			yield return new UnityEngine.WaitForSeconds(time);
			fiveOfKind.SetActive(false);
		}

		public void ChangeLanguage(LanguageData data)
		{
			foreach(var txt in lineLanguageObject)
			{
				txt.sprite = lineLangSprite[(int)data.localeCode];
			}
		}
	}
}
