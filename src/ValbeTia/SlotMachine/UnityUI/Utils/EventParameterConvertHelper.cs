/*
 * Converts a value from one UnityEvent signature to another and re-raises it on the matching typed
 * event, so inspector wiring can connect mismatched event types.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class EventParameterConvertHelper : MonoBehaviour
	{

		#region Properties and Member
		[SerializeField] IntEvent intEvent = null;
		[SerializeField] StringEvent stringEvent = null;
		[SerializeField] LongEvent longEvent = null;

		#endregion

		#region Public Functions
		public void FromIntToString (int value)
        {
			stringEvent.Invoke (value.ToString());
        }

		public void FromLongToString (long value)
        {
			stringEvent.Invoke (value.ToString ());
        }

		public void FromStringToInt (string value)
        {
			// int.Parse throws on text that is not a whole number.
			intEvent.Invoke (int.Parse (value));
        }
		
		public void FromEventParameterToLong(object[] parameter)
        {
			// Unboxes the first element, which must be a boxed long.
			longEvent.Invoke ((long)parameter[0]);
        }

		public void FromFloatToInt (float value)
        {
			// The cast truncates toward zero, e.g. 2.9 becomes 2 and -2.9 becomes -2.
			intEvent.Invoke ((int)value);
		}
		#endregion


	}
}
