/*
 * Base for one result-presentation step, with flags that expect the calls PrePresentation,
 * PresentationAvailable, StartPresentation, and then repeated polling of PresentationCompleted.
 * Subclasses decide availability and do the work, calling NotifyPresentationCompleted when
 * finished. Inspector UnityEvents fire alongside the pre and start steps.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.ResultPresent
{
	public abstract class CustomResultPresentCandidate : MonoBehaviour 
	{
		[System.Serializable()]
		public class TriggerEvent
		{
			public UnityEvent onPrePresentation = new UnityEvent();
			public UnityEvent onStartPresentation;
		}

		[SerializeField]
		string presentGroupKey;

		[SerializeField]
		TriggerEvent candidateEvent;

		public string PresentGroupKey
		{
			get
			{
				return presentGroupKey;
			}
		}
		bool presentationAvailable;
		bool presentationCompleted;
		public void PrePresentation()
		{
			presentationAvailable = false;
			presentationCompleted = false;
			if (candidateEvent != null) {
				candidateEvent.onPrePresentation.Invoke ();
			}
			ExecutePrePresentation ();
		}

		public void StartPresentation()
		{
			ExecutePresentation();

			if (candidateEvent != null) {
				candidateEvent.onStartPresentation.Invoke();
			}
		}

		public bool PresentationAvailable()
		{
			presentationAvailable = IsPresentationAvailable();
			return presentationAvailable;
		}

		public bool PresentationCompleted()
		{
			// Returns done when the step was not available or has notified completion. Either way
			// both flags reset, so any later poll returns true until the flags are set again.
			if(presentationAvailable == true && presentationCompleted == false)
			{
				return false;
			}

			presentationAvailable = false;
			presentationCompleted = false;
			return true;
		}

		protected void NotifyPresentationCompleted()
		{
			presentationCompleted = true;
		}

		protected abstract bool IsPresentationAvailable();
		protected abstract void ExecutePrePresentation();
		protected abstract void ExecutePresentation();
	}
}
