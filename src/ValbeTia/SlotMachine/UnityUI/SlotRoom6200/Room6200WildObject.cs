using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6200
{
	/// <summary>
	/// Wild symbol that grows in steps up to maxGrowth. Its content is revealed at a set step, and
	/// it can then detach and move to a destination.
	/// </summary>
	public class Room6200WildObject : MonoBehaviour
	{
		public int reelIndex = -1;

		public int MaxGrowth
		{
			get { return maxGrowth; }
		}

		public Transform PivotTransform
		{
			get { return pivotTransform; }
		}

		public int Id
		{
			get { return id; }
		}

		public int GrowthProgress
		{
			get { return growthProgress; }
		}

		[SerializeField]
		private int maxGrowth;
		[SerializeField]
		private int contentRevealOnGrowthCount;
		[SerializeField]
		private GameObject scaleObject;
		[SerializeField]
		private float growthScaleFactor;
		[SerializeField]
		private AnimationCurve growthScaleCurve;
		[SerializeField]
		private float growthDuration;
		[SerializeField]
		private Image contentImage;
		[SerializeField]
		private UITransitionHandler contentShowTransitionHandler;
		[SerializeField]
		private UITransitionHandler xMoveTransitionHandler;
		[SerializeField]
		private UITransitionHandler yMoveTransitionHandler;
		[SerializeField]
		private Animator animator;
		[SerializeField]
		private Transform pivotTransform;
		[SerializeField]
		private GenericUnityEventTriggerHandler stateReporter;

		private int id;
		private float defaultScaleFactor;
		private float growthDurationCounter;
		private float startScaleFactor;
		private float endScaleFactor;
		private bool growthing;
		private int growthProgress;
		private System.Action objectMoveCompletedCallback;
		private Vector3 pivotOriginOffset;

		private void Awake()
		{
			// The scene scale is taken as step 0. Each step adds growthScaleFactor to it.
			defaultScaleFactor = scaleObject.transform.localScale.x;
			pivotOriginOffset = pivotTransform.transform.localPosition;
		}

		/// <summary>
		/// Setup the specified wild object Id and imageSprite.
		/// </summary>
		/// <param name="id">Wild object id.</param>
		/// <param name="imageSprite">Image sprite.</param>
		public void Setup(int id, Sprite imageSprite)
		{
			this.id = id;
			contentImage.sprite = imageSprite;
		}

		/// <summary>
		/// Grows the object from the step before the given target progress up to the target progress.
		/// </summary>
		/// <param name="targetProgress">Target progress.</param>
		public void Growth(int targetProgress)
		{
			if (targetProgress == 0)
			{
				return;
			}

			growthProgress = targetProgress - 1;
			Growth(growthProgress, targetProgress);
		}

		/// <summary>
		/// Executes a growth. A growth plays an animation where the object grows a bit bigger than it used to be.
		/// </summary>
		public void Growth()
		{
			Growth(growthProgress, growthProgress + 1);
		}

		/// <summary>
		/// Growth object from a given start growth count to the target growth count.
		/// </summary>
		/// <param name="startProgress">Start progress.</param>
		/// <param name="targetProgress">Target progress.</param>
		public void Growth(int startProgress, int targetProgress)
		{
			// Targets above maxGrowth are ignored, and the progress stays unchanged.
			if (targetProgress > maxGrowth)
			{
				return;
			}

			growthDurationCounter = 0;
			growthing = true;
			// For example, with a default of 1, a factor of 0.2 and steps 1→2, the scale goes from
			// 1.2 to 1.4.
			startScaleFactor = defaultScaleFactor + (startProgress * growthScaleFactor);
			endScaleFactor = defaultScaleFactor + (targetProgress * growthScaleFactor);
			growthProgress = targetProgress;
			ReportState("Growth");

			// Reveals the content only when the progress lands exactly on the reveal step. A jump
			// past it does not reveal it here.
			if (growthProgress == contentRevealOnGrowthCount)
			{
				contentShowTransitionHandler.Show();
			}
		}

		public void ForceFinalGrowth()
		{
			if (growthProgress >= maxGrowth)
			{
				return;
			}

			Growth(growthProgress, maxGrowth);

			// A jump to the final step skips the exact-match reveal, so the content is shown here.
			// The equal case is already handled by Growth.
			if (contentRevealOnGrowthCount != maxGrowth)
			{
				contentShowTransitionHandler.Show();
			}
		}

		public bool IsMatured()
		{
			return growthProgress >= maxGrowth;
		}

		/// <summary>
		/// Prepares to detach from parent by playing the pre detach animation.
		/// </summary>
		public void PreDetachObject()
		{
			animator.Play("PreDetach");
			ReportState("PreDetach");
		}

		/// <summary>
		/// Detach the object and move it to the position where it should be.
		/// </summary>
		/// <param name="destination">Destination.</param>
		public void MoveObject(Vector3 destination, bool isDiscard, System.Action objectMoveCompletedCallback)
		{
			// The x and y moves share the same endpoints. They can differ only in their own
			// transition settings, and arrival is signalled by the y move.
			this.objectMoveCompletedCallback = objectMoveCompletedCallback;
			xMoveTransitionHandler.transformMoveTransitionExecutor.startPos = transform.localPosition;
			xMoveTransitionHandler.transformMoveTransitionExecutor.endPos = destination;
			yMoveTransitionHandler.transformMoveTransitionExecutor.startPos = transform.localPosition;
			yMoveTransitionHandler.transformMoveTransitionExecutor.endPos = destination;
			animator.Play("Detach");		
			ReportState("Detach");
			ReportState("Detach/Discard:" + isDiscard);
			xMoveTransitionHandler.Show();
			yMoveTransitionHandler.Show(OnDestinationArrived);
		}

		/// <summary>
		/// Predicts the pivot's world position one step ahead, clamped at maxGrowth.
		/// </summary>
		public Vector3 GetNextGrowthPivotPos()
		{
			int targetProgress = growthProgress + 1;

			if (targetProgress > maxGrowth)
			{
				targetProgress = maxGrowth;
			}

			return transform.position + pivotOriginOffset * (defaultScaleFactor + (targetProgress * growthScaleFactor)) * transform.lossyScale.x;
		}

		/// <summary>
		/// Drives the scale animation frame by frame. It ends by snapping to the final scale and
		/// reporting "GrowthReach" plus the step number.
		/// </summary>
		public void Update()
		{
			if (growthing)
			{
				if (growthDurationCounter >= growthDuration)
				{
					ApplyGrowthProgress(1);
					ReportState("GrowthReach" + growthProgress);
					growthing = false;
				}
				else
				{
					ApplyGrowthProgress(growthDurationCounter / growthDuration);
					growthDurationCounter += Time.deltaTime;
				}
			}
		}

		/// <summary>
		/// Applies an evaluated progress value when do a scale animation.
		/// </summary>
		/// <param name="progress">Progress.</param>
		private void ApplyGrowthProgress(float progress)
		{
			// The curve shapes the 0..1 time fraction before it blends from the start scale to the
			// end scale. Only x and y scale, and z stays 1.
			float scaleFactor = Mathf.Lerp(startScaleFactor, endScaleFactor, growthScaleCurve.Evaluate(progress));
			scaleObject.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
		}

		/// <summary>
		/// Call back method when object move to destination.
		/// </summary>
		void OnDestinationArrived()
		{
			animator.Play("Arrived");

			if (objectMoveCompletedCallback != null)
			{
				objectMoveCompletedCallback();
			}
		}

		/// <summary>
		/// Sends state keys to listeners. It does nothing when no reporter is assigned.
		/// </summary>
		public void ReportState(string key)
		{
			if (stateReporter != null)
			{
				stateReporter.TriggerEvent(key);
			}
		}
	}
}
