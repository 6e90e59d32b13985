/*
 * Rocks a transform between two Euler rotations in a loop. One swing goes from leftEuler to
 * rightEuler and a second swing comes back; the transform then rests for restTime before
 * repeating. Each swing lasts oneIterationDuration. After every enable, motion waits startDelay
 * seconds through a coroutine that sets started.
 */
using System.Collections;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class LoopTilt : MonoBehaviour
	{
		[SerializeField]
		private Transform targetTransform;
		[SerializeField]
		private Vector3 leftEuler = Vector3.zero;
		[SerializeField]
		private Vector3 rightEuler = Vector3.zero;
		[SerializeField]
		private float restTime;
		[SerializeField]
		private float oneIterationDuration;
		[SerializeField]
		private float startDelay;

		private bool resting;
		private float iterationCounter;
		private int iterationCompletedCounter;
		private float restCounter;
		private Vector3 startEulerValue;
		private Vector3 endEulerValue;
		
		private bool started;
		
		private Coroutine crTracker;

		private void Awake()
		{
			if (this.targetTransform == null)
			{
				this.targetTransform = GetComponent<Transform>();
			}

			if (this.targetTransform == null)
			{
				return;
			}
			
			this.StartIteration(true);

			StartCoroutine(this.ExecuteStart());
		}

		private void Update()
		{
			if (!this.started)
			{
				return;
			}

			// During rest the transform is not written, so it holds at leftEuler, where the second
			// swing ended.
			if (this.resting)
			{
				if (this.restCounter >= this.restTime)
				{
					this.resting = false;
					this.StartIteration(true);
				}

				this.restCounter += Time.deltaTime;
			}
			else
			{
				// The swing count resets after two swings. With 0.5-second swings and a 1-second
				// rest, one cycle takes about 2 seconds.
				if (this.iterationCounter >= this.oneIterationDuration)
				{
					this.iterationCompletedCounter++;

					if (this.iterationCompletedCounter >= 2)
					{
						this.resting = true;
						this.restCounter = 0f;
						this.iterationCompletedCounter = 0;
					}
					else
					{
						this.StartIteration(false);
					}
				}
				
				// Lerp clamps t to 1, so the frame where the counter passes the duration still
				// lands on the end rotation. Components are interpolated literally, so a swing
				// from 350 to 10 turns through 340 degrees.
				this.targetTransform.localEulerAngles = Vector3.Lerp(this.startEulerValue, this.endEulerValue, this.iterationCounter / this.oneIterationDuration);

				this.iterationCounter += Time.deltaTime;
			}
		}

		/// <summary>
		/// Re-enabling restarts the delay and pauses motion until the delay ends. The swing
		/// position and counters are kept.
		/// </summary>
		private void OnEnable()
		{
			this.started = false;
			
			if (this.crTracker != null)
			{
				StopCoroutine(this.crTracker);
			}
			
			this.crTracker = StartCoroutine(this.ExecuteStart());
		}

		private void StartIteration(bool toRight)
		{
			this.startEulerValue = toRight ? this.leftEuler : this.rightEuler;
			this.endEulerValue = toRight ? this.rightEuler : this.leftEuler;
			this.iterationCounter = 0f;
		}

		private IEnumerator ExecuteStart()
		{
			yield return new WaitForSeconds(this.startDelay);

			this.started = true;
		}
	}
}
