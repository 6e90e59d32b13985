/*
 * Moves a value along an AnimationCurve over a set duration and reports each sampled value through
 * reportEvent on every physics step. Ascending runs sample progress from 0 to 1, and descending
 * runs from 1 to 0. StartTransit resets the timer and samples once at once, then FixedUpdate keeps
 * stepping until time runs out. With loop set, reaching the end restarts in the opposite
 * direction; otherwise the transit stops and the completion callback, if any, runs once.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class CurvedDurationReportHelper : MonoBehaviour
	{
		#region Properties and Member
		[SerializeField] AnimationCurve curve = null;
		[SerializeField] float duration = 0f;
		[SerializeField] bool loop = false;
		[SerializeField] bool playOnAwake = false;
		[SerializeField] FloatEvent reportEvent = null;

		System.Action completedCallBack;
		float remainingTime;
		/// <summary>
		/// Direction of the current or last transit; Toggle reverses based on it.
		/// </summary>
		bool foward;
		bool transiting;

		public bool Transiting
		{
			get { return transiting; }
		}
		#endregion

		#region Behaviour One Functions
		void Awake ()
		{
			if (playOnAwake)
			{
				ExecuteAcsending ();
			}
		}
		#endregion

		#region Public Function
		public void ExecuteAcsending ()
		{
			ExecuteAcsending (null);
		}

		public void ExecuteAcsending (System.Action completedCallBack = null)
		{
			foward = true;
			StartTransit (true, completedCallBack);
		}

		public void Toggle ()
		{

			if (foward)
			{
				ExecuteDesecending ();
			}
			else
			{
				ExecuteAcsending ();
			}
		}

		public void Stop ()
		{

			// Halts reporting without invoking the completion callback; the stored callback stays
			// until the next StartTransit replaces it.
			transiting = false;
		}

		public void ExecuteDesecending ()
		{
			ExecuteDesecending (null);

		}

		public void ExecuteDesecending (System.Action completedCallBack = null)
		{
			foward = false;
			StartTransit (false, completedCallBack);


		}

		public void ForceReport (float value)
		{
			reportEvent.Invoke (value);
		}

		public void SetDuration (float duration)
		{
			this.duration = duration;
		}

		void StartTransit (bool foward, System.Action completedCallBack = null)
		{
			this.completedCallBack = completedCallBack;
			remainingTime = duration;
			transiting = true;
			this.foward = foward;
			// Calling FixedUpdate directly reports the starting curve value in the same frame
			// instead of waiting for the next physics step.
			FixedUpdate ();
		}

		#endregion

		#region Behaviour Two Functions
		void FixedUpdate ()
		{
			if (transiting)
			{
				if (remainingTime <= 0f)
				{
					remainingTime = 0f;
					// At the end, progress is 1 when ascending and 0 when descending; e.g. with
					// duration 2, ascending gives (2 - 0) / 2.
					reportEvent.Invoke (curve.Evaluate ((foward ? duration - remainingTime : remainingTime) / duration));
					if (loop)
					{
						// The restart passes no callback, so the stored completion callback is
						// cleared and looping transits never invoke one.
						StartTransit (!foward);
					}
					else
					{
						transiting = false;
						if (completedCallBack != null)
						{
							completedCallBack ();
						}
						completedCallBack = null;
					}
				}
				else
				{

					// Example: with duration 2, ascending and remainingTime 1.5, the curve is
					// sampled at (2 - 1.5) / 2 = 0.25.
					reportEvent.Invoke (curve.Evaluate ((foward ? duration - remainingTime : remainingTime) / duration));
					remainingTime -= Time.fixedDeltaTime;
				}

			}
		}
		#endregion
	}
}
