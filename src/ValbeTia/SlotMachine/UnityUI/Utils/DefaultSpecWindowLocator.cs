/*
 * Marks an object with an Identifier that other code reads through GetIdentifier; SymbolReference
 * is the only value.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class DefaultSpecWindowLocator : MonoBehaviour
	{
		public enum Identifier
		{
			SymbolReference
		}

		[SerializeField]
		private Identifier identifier;

		public Identifier GetIdentifier()
		{
			return this.identifier;
		}
	}
}
