/*
 * Fires triggerEvent once after a given delay in seconds, using a coroutine that Kill can cancel
 * before it fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class DelayEventHelper : MonoBehaviour
	{

        #region Properties and Member
        [SerializeField] UnityEvent triggerEvent = null;

		/// <summary>
		/// Holds only the most recently started coroutine, so Kill cancels that one; delays started
		/// by earlier Execute calls keep running.
		/// </summary>
		Coroutine coroutine;

        #endregion

        #region Public Functions
        public void Execute (float delayDuration)
		{
			coroutine = StartCoroutine (ExecuteFireEvent (delayDuration));
		}

		public void Kill ()
		{
			if (coroutine != null)
			{
				StopCoroutine (coroutine);
			}
		}

        #endregion

        #region Private Functions
        IEnumerator ExecuteFireEvent (float delayDuration)
        {
			yield return new WaitForSeconds (delayDuration);
			triggerEvent.Invoke ();

		}

        #endregion
	}
}
