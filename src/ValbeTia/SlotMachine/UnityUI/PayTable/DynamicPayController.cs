using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PayTable
{
	/// <summary>
	/// Controll dynamic display for pay table panel.
	/// </summary>
	public class DynamicPayController : MonoBehaviour 
	{
		/// <summary>
		/// Pay symbol object pool.
		/// </summary>
		[SerializeField] private DynamicPaySymbol[] paySymbolObjects;
		/// <summary>
		/// Enable to indicators for symbol.
		/// </summary>
		[SerializeField] private bool enableWinIndicator = true;

		/// <summary>
		/// Symbols cache for other process to get from.
		/// </summary>
		Dictionary<int,DynamicPaySymbol> symbolDictionary = new Dictionary<int, DynamicPaySymbol>();

		/// <summary>
		/// Setup game pay info to the display.
		/// </summary>
		/// <param name="totalLinesCount">The total lines count.</param>
		/// <param name="totalBet">The total bet amount (locked).</param>
		/// <param name="symbolSetupProperties">The data about symbols to display.</param>
		public void Setup(int totalLinesCount, long totalBet, SymbolSetupProperties[] symbolSetupProperties)
		{
			// Each display object takes the first setup entry whose ids match its own ids and pay
			// info set. When none match, it gets an empty pay info list.
			if (paySymbolObjects != null) 
			{
				for (int paySymbolIter = 0; paySymbolIter < paySymbolObjects.Length; paySymbolIter++) 
				{
					if(paySymbolObjects[paySymbolIter]==null)
					{
						Debug.LogError(string.Format("{0} -> DynamicPayController -> Setup : paySymbolObjects properties index : {1} has null object reference, please check",this.gameObject.name,paySymbolIter.ToString()));
						continue;
					}

					SymbolSetupProperties targetSetupProperties = null;
					
					//Find the given data.
					for (int labelIter = 0; labelIter < symbolSetupProperties.Length; labelIter++)
					{
						if (paySymbolObjects [paySymbolIter].ContainsId(symbolSetupProperties[labelIter].symbolIds,paySymbolObjects[paySymbolIter].PayInfoSet) == true)
						{
							targetSetupProperties = symbolSetupProperties[labelIter];
							break;
						}
					}

					//If not found, we use the default.
					if (targetSetupProperties == null) {
						// Ids of { -1 } plus no pay infos form the "no data" entry; the display
						// still runs Setup so its texts get refreshed.
						targetSetupProperties = new SymbolSetupProperties (new int[]{ -1 }, false, new DynamicPaySymbol.PayInfo[0]);
					}

					//Map the desired info to the display.
					List<DynamicPaySymbol.PayInfo> inputPayInfos = new List<DynamicPaySymbol.PayInfo> ();
					
					int paySetSource = paySymbolObjects[paySymbolIter].PayInfoSet;
					
					// Only pay infos from this display's own set are passed on, keeping their
					// original order, because the display maps them to its rows by position.
					for (int payInfoIter = 0; payInfoIter < targetSetupProperties.payInfos.Length; payInfoIter++) 
					{
						if (targetSetupProperties.payInfos [payInfoIter].payInfoSet == paySetSource) 
						{
							inputPayInfos.Add (targetSetupProperties.payInfos [payInfoIter]);
						}
					}
					
					//Begin setup.
					paySymbolObjects[paySymbolIter].Setup(totalLinesCount,totalBet,inputPayInfos.ToArray());
				}
			}

			//Disable all indicator.
			DisableWinIndicators();
			// The long bet is widened to double. Each symbol's own Setup already recalculates, so
			// this is a second pass over every display.
			Recalculate (totalBet);
		}
	
		/// <summary>
		/// Recalculate pay table after bet amount alter.
		/// </summary>
		/// <param name="totalBet">Total bet.</param>
		public void Recalculate(double totalBet)
		{
			if (paySymbolObjects != null) 
			{
				for (int paySymbolIter = 0; paySymbolIter < paySymbolObjects.Length; paySymbolIter++) 
				{
					if (paySymbolObjects [paySymbolIter] != null) 
					{
						paySymbolObjects [paySymbolIter].Recalculate(totalBet);
					}
				}
			}
		}

		/// <summary>
		/// Displaies the win indicator.
		/// </summary>
		/// <param name="symbolAppearProperties">Symbol appear properties.</param>
		public void DisplayWinIndicator(SymbolAppearProperties[] symbolAppearProperties)
		{
			if (enableWinIndicator == false) 
			{
				return;
			}

			// paySymbolObjects has no null check here, unlike Setup and Recalculate, so it must be
			// assigned and hold no null entries.
			for (int symbolPaySetIter = 0; symbolPaySetIter < paySymbolObjects.Length; symbolPaySetIter++) 
			{
				SymbolAppearProperties paySetProperties = GetProperties (symbolAppearProperties, paySymbolObjects [symbolPaySetIter]);

				if (paySetProperties != null) 
				{
					paySymbolObjects [symbolPaySetIter].EnableWinIndicator (paySetProperties.appearCounts);
				} 
				else 
				{
					// Displays with no matching win get their indicators cleared, so an old
					// highlight never survives a new result.
					paySymbolObjects [symbolPaySetIter].DeactiveWinIndicator ();
				}
			}
		}

		/// <summary>
		/// Disables the win indicators.
		/// </summary>
		public void DisableWinIndicators()
		{			
			for (int symbolPaySetIter = 0; symbolPaySetIter < paySymbolObjects.Length; symbolPaySetIter++) 
			{
				paySymbolObjects [symbolPaySetIter].DeactiveWinIndicator ();
			}
		}

		/// <summary>
		/// Returns the first entry that matches, so when several entries fit the same display,
		/// array order decides.
		/// </summary>
		DynamicPayController.SymbolAppearProperties GetProperties(SymbolAppearProperties[] propertiesPool, DynamicPaySymbol selfSymbol)
		{
			for (int propertiesIter = 0; propertiesIter < propertiesPool.Length; propertiesIter++) 
			{			
				if (selfSymbol.ContainsId (propertiesPool [propertiesIter].symbolIds,propertiesPool[propertiesIter].propertiesSet)) 
				{
					return propertiesPool [propertiesIter];
				}
			}

			return null;
		}

		public class SymbolAppearProperties
		{
			/// <summary>
			/// Win symbol ids.
			/// The ids for calculate, or the ids for display.
			/// Each symbol in here(index 0 ~length -1) relate to the same indexed <see cref="DynamicPaySymbol.PayObject.payInfo"/> in display object.
			/// </summary>
			public int[] symbolIds;
			/// <summary>
			/// Number of the ids appeared consecutively.
			/// </summary>
			public int appearCounts;
			/// <summary>
			/// The set index for the appear symbol.
			/// Only one set index can be in used for one time display in one <see cref="DynamicPaySymbol"/>.
			/// </summary>
			public int propertiesSet;

			public SymbolAppearProperties(int[] symbolIds, int appearCounts, int propertiesSet = 0)
			{
				this.symbolIds = symbolIds;
				this.appearCounts = appearCounts;
				this.propertiesSet = propertiesSet;
			}
		}

		public class SymbolSetupProperties
		{
			/// <summary>
			/// Symbols mapping to this setup.
			/// </summary>
			public int[] symbolIds;
			/// <summary>
			/// Make all symbols in one entry.
			/// </summary>
			public bool isMixSymbol = false;
			/// <summary>
			/// The setup data for display and calculate this display.
			/// </summary>
			public DynamicPaySymbol.PayInfo[] payInfos;

			public SymbolSetupProperties(int[] symbolIds, bool isMixSymbol, DynamicPaySymbol.PayInfo[] payInfos)
			{
				this.symbolIds = symbolIds;
				this.isMixSymbol = isMixSymbol;
				this.payInfos = payInfos;
			}
		}
	}
}
