/*
 * Keeps a running integer count. On Execute it passes the count to eventWhileTrue when it has
 * reached countThreshold, or to eventWhileFalse when it is below. Awake and ResetCount restore
 * defaultValue.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class IntCountGateHelper : MonoBehaviour
	{

		#region Properties and Member
		[SerializeField] int defaultValue = 0;
		[SerializeField] int countThreshold = 0;
		[SerializeField] IntEvent eventWhileTrue = null;
		[SerializeField] IntEvent eventWhileFalse = null;
		[SerializeField] bool skipSameValue = false;

		int value;
		/// <summary>
		/// Set only by SetValue: true when the last SetValue matched the value it replaced.
		/// Increase, Decrease and Reset leave it unchanged.
		/// </summary>
		bool lastValueIsSame;
		#endregion

		#region Public Functions
		void Awake ()
        {
			value = defaultValue;
        }

		public void IncreaseCount (int value)
        {
			this.value += value;
        }

		public void DecreaseCount (int value)
        {
			this.value -= value;
        }

		public void Execute()
        {
			// With skipSameValue on, Execute stays silent after a SetValue that did not change the
			// count; e.g. SetValue(5) twice, then Execute fires nothing.
			if(skipSameValue && lastValueIsSame)
            {
				return;
            }

			// The threshold is inclusive: with threshold 10, a count of 10 fires eventWhileTrue.
			if(value >= countThreshold)
            {
				eventWhileTrue.Invoke (value);
			}
			else
            {
				eventWhileFalse.Invoke (value);

			}
        }

		public void ResetCount()
        {
			value = defaultValue;
        }

		public void SetValue (int value)
        {
			lastValueIsSame = this.value == value;
			this.value = value;
        }

		public void SetValue (object[] parameters)
        {
			SetValue ((int)parameters[0]);
		}
		#endregion
	}


}
