using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PayTable
{
	/// <summary>
	/// Dynamic pay symbol part representor, contain win record controll for relative symbol.
	/// </summary>
	public class DynamicPaySymbol : MonoBehaviour 
	{
		/// <summary>
		/// The pay info set for this <see cref="PayObject"/>
		/// </summary>
		[SerializeField]private int payInfoSet;
		/// <summary>
		/// Symbols to display.
		/// </summary>
		[SerializeField] private int[] symbolIds;
		/// <summary>
		/// All pay object.
		/// </summary>
		[SerializeField] private PayObject[] payObjects;
		/// <summary>
		/// Make all symbols in one entry.
		/// </summary>
		[SerializeField] private bool isMixSymbol;
		/// <summary>
		/// High light strategy alter.
		/// </summary>
		[SerializeField] private bool disableHighlight = false;

		/// <summary>
		/// The factor value, basically is <see cref="BetController.LineCount"/>.
		/// </summary>
		private int factorValue;

		/// <summary>
		/// Gets the pay info set.
		/// </summary>
		/// <value>The pay info set.</value>
		public int PayInfoSet
		{
			get
			{
				return payInfoSet;
			}
		}

		/// <summary>
		/// Gets the symbol identifier.
		/// </summary>
		/// <value>The symbol identifier.</value>
		public int[] SymbolId
		{
			get
			{
				return symbolIds;
			}
		}

		/// <summary>
		/// Setup the specified factorValue, Bet, payInfos and ids.
		/// </summary>
		/// <param name="factorValue">Factor value.</param>
		/// <param name="totalBet">Total bet.</param>
		/// <param name="payInfos">Pay infos.</param>
		public void Setup(int factorValue,double totalBet,PayInfo[] payInfos)
		{
			this.factorValue = factorValue;

			//Map the content to display.
			if (payInfos != null) 
			{
				for (int labelIter = 0; labelIter < payInfos.Length; labelIter++) 
				{
					// Rows beyond payObjects are dropped. Rows with no incoming info keep the pay
					// info they already had.
					if(labelIter<payObjects.Length)
					{
						payObjects[labelIter].payInfo = payInfos[labelIter];
					}
				}
			}
			
			// Counts must be filled before Recalculate, since both read the pay info just mapped.
			PopulateCount();
			Recalculate(totalBet);
		}

		public bool ContainsId(int[] targetIds,int payInfoSet)
		{
			// An empty id list, or one from another pay info set, never matches.
			if (targetIds.Length == 0 || this.payInfoSet != payInfoSet) 
			{
				return false;
			}

			if (isMixSymbol == false) 
			{
				//This display is not a multi-symbol one
				if (targetIds.Length > 1) 
				{
					return false;
				}
				else 
				{
					for (int symbolIdIter = 0; symbolIdIter < symbolIds.Length; symbolIdIter++) 
					{
						if (symbolIds[symbolIdIter] == targetIds[0]) 
						{
							return true;
						}
					}

					return false;
				}
			}
			else 
			{
				//This display is a multi-symbol one
				if (targetIds.Length <= 1) 
				{
					return false;
				} 
				else 
				{
					for (int symbolIdIter = 0; symbolIdIter < targetIds.Length; symbolIdIter++) 
					{
						bool haveMatched = false;

						for (int labelIdIter = 0; labelIdIter < symbolIds.Length; labelIdIter++) 
						{
							if (targetIds [symbolIdIter] == symbolIds [labelIdIter]) 
							{
								haveMatched = true;
								break;
							}
						}

						if (haveMatched == false) 
						{
							return false;
						}
					}
					return true;
				}
			}
		}

		/// <summary>
		/// Recalculate the amont after bet amount alter.
		/// </summary>
		/// <param name="totalBet">Total bet.</param>
		public void Recalculate(double totalBet)
		{
			for (int payObjectIter = 0; payObjectIter < payObjects.Length; payObjectIter++) 
			{
				// Amount = totalBet / factorValue * payAmount. With bet 500, 25 lines and pay 40
				// that gives 800. If factorValue is 0 the double division yields infinity, and the
				// long cast turns that into garbage.
				double singleBet = totalBet / factorValue * payObjects[payObjectIter].payInfo.payAmount;
				// The cast cuts the fraction off rather than rounding, and the format adds
				// thousands separators, for example 1234567 becomes "1,234,567".
				payObjects [payObjectIter].payObjectProperties.winAmountText.text = ((long)(singleBet)).ToString ("###,###,##0");
			}
		}

		/// <summary>
		/// Populates the count from given pay info.
		/// </summary>
		public void PopulateCount()
		{
			for (int payObjectIter = 0; payObjectIter < payObjects.Length; payObjectIter++) 
			{
				payObjects [payObjectIter].payObjectProperties.symbolCountText.text = payObjects [payObjectIter].payInfo.symbolAppearCount.ToString ();
			}
		}

		/// <summary>
		/// Enables the win indicator.
		/// </summary>
		/// <param name="symbolAppearCount">Symbol appear count.</param>
		public void EnableWinIndicator(int symbolAppearCount)
		{
			if (this.disableHighlight) 
			{
				return;
			}


			for (int payObjectIter = 0; payObjectIter < payObjects.Length; payObjectIter++) 
			{
				// Only rows whose count equals the win count light up; every other row is switched
				// off in the same pass.
				if (payObjects [payObjectIter].payInfo.symbolAppearCount == symbolAppearCount) 
				{
					payObjects [payObjectIter].payObjectProperties.indicatorObject.SetActive (true);	
				}
				else 
				{
					payObjects [payObjectIter].payObjectProperties.indicatorObject.SetActive (false);
				}
			}
		}

		/// <summary>
		/// Deactives the win indicator.
		/// </summary>
		public void DeactiveWinIndicator()
		{
			// When highlighting is disabled, both enabling and clearing are skipped, so the
			// indicators stay in whatever state the scene left them.
			if (this.disableHighlight) 
			{
				return;
			}

			for (int payObjectIter = 0; payObjectIter < payObjects.Length; payObjectIter++) 
			{
				payObjects [payObjectIter].payObjectProperties.indicatorObject.SetActive (false);	
			}
		}

		/// <summary>
		/// Pay object representor.
		/// </summary>
		[System.Serializable]
		public class PayObject
		{
			/// <summary>
			/// Indicator about win _line or win symbol for the numbers.
			/// </summary>
			[HideInInspector]
			public PayInfo payInfo;
			/// <summary>
			/// The symbol paint & text on the row for display
			/// </summary>
			public ComponentReference payObjectProperties;

			/// <summary>
			/// Reference for components.
			/// </summary>
			[System.Serializable]
			public class ComponentReference
			{
				/// <summary>
				/// Show the indicator image for win lines or win symbol.
				/// </summary>
				public GameObject indicatorObject;
				/// <summary>
				/// Text for display symbol count.
				/// </summary>
				public UnityEngine.UI.Text symbolCountText;
				/// <summary>
				/// Text for dispaly win amounts.
				/// </summary>
				public UnityEngine.UI.Text winAmountText;
			}
		}

		/// <summary>
		/// The information which represents each award duty.
		/// </summary>
		[System.Serializable]
		public class PayInfo
		{
			public int payInfoSet;
			/// <summary>
			/// The number of same symbol to trigger this pay.
			/// </summary>
			public int symbolAppearCount;
			/// <summary>
			/// The amount for this symbol to pay (relate to <see cref="UserDataController.lineBet"/> ).
			/// </summary>
			public long payAmount;

			public PayInfo(int payInfoSet, int symbolAppearCount, long payAmount)
			{
				this.payInfoSet = payInfoSet;
				this.symbolAppearCount = symbolAppearCount;
				this.payAmount = payAmount;
			}
		}
	}
}
