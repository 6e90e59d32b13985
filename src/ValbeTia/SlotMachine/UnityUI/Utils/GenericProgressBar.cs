using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils {

	/// <summary>
	/// Generic progress bar for any sort of reactor.
	/// </summary>
	public class GenericProgressBar : MonoBehaviour {

		[SerializeField]
		private FloatEvent previousProgressReportEvent;
		[SerializeField]
		private FloatEvent progressReportEvent;

		private float currentProgress;
		private float previousProgress;


		/// <summary>
		/// Reset to zero progress.
		/// </summary>
		public void Reset() {
			// Counts as a normal update, so the value before the reset becomes the previous
			// progress.
			SetProgress( 0.0f );
		}


		/// <summary>
		/// Sets a new progress, but does not report it yet.
		/// </summary>
		public void SetProgress( float value ) {
			// Each call shifts the old current value into previous, so two calls before reporting
			// discard the first value.
			previousProgress = currentProgress;
			currentProgress = value;
		}


		/// <summary>
		/// Report the progress to the observers.
		/// </summary>
		public void ReportProgress() {
			previousProgressReportEvent.Invoke( previousProgress );
			progressReportEvent.Invoke( currentProgress );
		}

	}
}
