/*
 * ScriptableObject asset that holds a list of string keys and can be created from the asset create
 * menu.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI
{
	[CreateAssetMenu(menuName = "UnityUISlotMachine/CreateEventSpecifier")]
	public class EventSpecifier : ScriptableObject
	{
		public string[] keys;
	}
}
