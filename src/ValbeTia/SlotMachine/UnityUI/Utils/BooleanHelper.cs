/*
 * Routes a value to one of two inspector-assigned UnityEvents: true or a positive int fires
 * trueEvent, and false or an int of zero or below fires falseEvent.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class BooleanHelper : MonoBehaviour
	{

		#region Properties and Member
		[SerializeField] UnityEvent trueEvent = null;
		[SerializeField] UnityEvent falseEvent = null;
		#endregion

		#region Public Function
		public void Execute (bool value)
		{
			if (value)
			{
				trueEvent.Invoke ();
			}
			else
			{
				falseEvent.Invoke ();
			}
		}

		/// <summary>
		/// Reads the bool from the first array element; unboxing fails with an exception if that
		/// element is not a boxed bool.
		/// </summary>
		public void Execute (object[] parameter)
		{
			var value = (bool) parameter[0];
			if (value)
			{
				trueEvent.Invoke ();
			}
			else
			{
				falseEvent.Invoke ();
			}
		}

		public void Execute (int value)
		{
			// Example: -3 and 0 both fire falseEvent, while 1 fires trueEvent.
			if (value <= 0)
			{
				falseEvent.Invoke ();
			}
			else
			{
				trueEvent.Invoke ();
			}
		}
		#endregion
	}
}
