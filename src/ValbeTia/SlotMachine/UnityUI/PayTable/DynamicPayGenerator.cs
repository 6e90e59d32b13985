/*
 * Pairs a symbol id with its Sprite inside a MonoBehaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PayTable
{
	public class DynamicPayGenerator : MonoBehaviour 
	{
		public class SymbolInfo
		{
			public int id;
			public Sprite image;
		}
	}
}
