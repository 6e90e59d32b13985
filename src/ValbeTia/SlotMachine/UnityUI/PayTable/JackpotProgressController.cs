using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PayTable
{
	/// <summary>
	/// Handling display process for jackpot progression.
	/// </summary>
	public class JackpotProgressController : MonoBehaviour 
	{
		/// <summary>
		/// Text Ui reference.
		/// </summary>
		[SerializeField] private UnityEngine.UI.Text[] progressTexts;

		/// <summary>
		/// Calculate the progress amount from then available bet amounts.
		/// </summary>
		/// <param name="amounts">Amounts.</param>
		/// <param name="totalLines">Total lines.</param>
		public void SetProgressText(long[] amounts, int totalLines)
		{
			// The top amount is the last element, so the array must be non-empty and in ascending
			// order. The product is computed in long.
			long totalWinAmount = totalLines * amounts [amounts.Length - 1];

			for (int iter = 0; iter < progressTexts.Length; iter++) {
				// The total is split into equal steps, one per text. Total 10000 across 4 texts
				// gives 2500, 5000, 7500 and 10000; integer division drops any remainder.
				long displayedAmount = (totalWinAmount / progressTexts.Length) * (iter + 1);
				// Only values above 1000 are shortened, using integer division, so 1999 shows as
				// "1k" while 1000 stays "1000".
				progressTexts [iter].text = displayedAmount > 1000 ? displayedAmount/1000+"k" : displayedAmount.ToString();
			}
		}
	}
}
