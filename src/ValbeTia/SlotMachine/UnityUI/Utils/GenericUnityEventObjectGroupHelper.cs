/*
 * Sends string keys to an ordered array of GenericUnityEventTriggerHandler objects, addressing one
 * handler, the ones already passed, all of them, or a chosen subset by index. A cursor,
 * indexTracker, walks the array through NotifyNext. previousIndexTracker remembers the last
 * handler notified through NotifyNext or NotifyCurrent, so NotifyPrevious can address it again. A
 * separate state reporter receives "ReachMax" when the cursor passes the last element, and a
 * Vector3 event reports handler world positions.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class GenericUnityEventObjectGroupHelper : MonoBehaviour
	{

        #region Properties and Member
        [SerializeField] GenericUnityEventTriggerHandler[] eventObjects = null;
		[SerializeField] GenericUnityEventTriggerHandler stateReporter = null;

		[Header ("Reporter")]
        [SerializeField] Vector3Event objectPositionReporter = null;

		int indexTracker = 0;
		/// <summary>
		/// -1 means no handler has been notified since the last reset.
		/// </summary>
		int previousIndexTracker = -1;
        #endregion

        #region Functions One
        public void NotifyNext(string key)
        {
			if(indexTracker < eventObjects.Length)
            {
				eventObjects[indexTracker].TriggerEvent (key);
				previousIndexTracker = indexTracker;
				indexTracker++;
				// Example: with 3 objects, the third NotifyNext notifies index 2, moves the cursor
				// to 3 and reports ReachMax; later calls do nothing until the cursor is reset.
				if(indexTracker >= eventObjects.Length)
                {
					ReportState ("ReachMax");
				}
            }
        }

		public void NotifyCurrent(string key)
        {
			if (indexTracker < eventObjects.Length)
			{
				eventObjects[indexTracker].TriggerEvent (key);
				previousIndexTracker = indexTracker;
			}
		}

		public void NotifyPrevious (string key)
        {
			if(previousIndexTracker != -1)
            {
				eventObjects[previousIndexTracker].TriggerEvent (key);
			}
        }

		public void NotifyCurrentAndBelow (string key)
        {
			// Covers indexes strictly below the cursor, which are the handlers already passed by
			// NotifyNext.
			for (int i = 0; i < indexTracker; i++)
			{
				eventObjects[i].TriggerEvent (key);
			}
		}

		public void SetTrackerIndex (int index)
        {
			// Moves only the cursor; previousIndexTracker keeps its value.
			indexTracker = index;
        }

		public void ResetIndexTracker()
        {
			indexTracker = 0;
			previousIndexTracker = -1;
        }

		public void NotifyAll(string key)
        {
			for (int i = 0; i < eventObjects.Length; i++)
			{
				eventObjects[i].TriggerEvent (key);
			}
		}

		public void NotifyAllWithIndexes (int[] indexes)
		{
			// Every handler gets exactly one key: "Target" if its index appears in indexes,
			// otherwise "NonTarget". Indexes outside the array match nothing, and duplicates have
			// no extra effect.
			for (int i = 0; i < eventObjects.Length; i++)
			{
				bool isTargetIndex = false;
				for (int j = 0; j < indexes.Length; j++)
				{
					if(indexes[j] == i)
                    {
						isTargetIndex = true;
						break;
                    }
				}

				if (isTargetIndex)
				{
					eventObjects[i].TriggerEvent ("Target");
				}
				else
				{
					eventObjects[i].TriggerEvent ("NonTarget");
				}
			}
		}

		public void ReportState(string key)
        {
			if(stateReporter != null)
            {
				stateReporter.TriggerEvent (key);
            }
        }

		public void ReportObjectPosition (int index)
		{
			objectPositionReporter.Invoke (eventObjects[index].transform.position);
		}

		public void ReportCurrentObjectPosition ()
		{
			if (indexTracker < eventObjects.Length)
			{
				objectPositionReporter.Invoke (eventObjects[indexTracker].transform.position);
			}
		}

		public void ReportPreviousObjectPosition ()
		{
			// Targets the handler just passed by the cursor, clamped to 0 at the start; e.g.
			// cursor 3 reports index 2, and cursor 0 reports index 0.
			int index = indexTracker - 1;

			if(index < 0)
            {
				index = 0;
            }

			objectPositionReporter.Invoke (eventObjects[index].transform.position);
		}

		#endregion 
	}
}
