/*
 * Runs a two-stage sequence: ShowSanta plays one randomly chosen Santa animator, then a sleigh
 * cycle plays the sleigh and drops present boxes one by one onto given world positions. Shared
 * flags make a sleigh cycle requested while Santa plays wait for SantaAnimationCompleted to start
 * it. Stage ends are timed by Invoke by method name and by coroutines, and each fires its
 * UnityEvent. ActiveNormalSantaComponents or ActiveFreespinSantaComponents must run before
 * ShowSanta, since santaComponents starts unset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Audio;
using ValbeTia.Utils.UI;


namespace ValbeTia.SlotMachine.ClassicDiamond
{
	public class ClassicDiamondXmasSantaController : MonoBehaviour
	{
		[SerializeField]
		private float santaAnimationDuration;
		[SerializeField]
		private Animator[] normalSantaComponents;
		[SerializeField]
		private Animator[] freeSpinSantaComponents;
		[SerializeField]
		private UnityEvent onSantaAnimationCompleted;
		[SerializeField]
		private float sleighAnimationDuration;
		[SerializeField]
		private Animator sleighComponent;
		[SerializeField]
		private UnityEvent onSleighAnimationCycleCompleted;
		[SerializeField]
		private float sleighAdioPlayDelay;
		[SerializeField]
		private float singlePresentBoxPresentDuration;
		[SerializeField]
		private GameObject presentBoxPrefab;
		[SerializeField]
		private SlotMachineAudioController audioController;

		/// <summary>
		/// Set to the caller's list, which SortLandingDestinations empties by removal before
		/// replacing this field with a new sorted list, so the caller's list is left empty.
		/// </summary>
		private List<Vector3> landingDestinations;
		private bool playingSantaAnimation;
		private bool sleighAnimationPending;
		[SerializeField]
		private float presentBoxDropInterval = 0.1f;

		private List<GameObject> generatedObjects;
		private Animator[] santaComponents;

		void Awake()
		{
			generatedObjects = new List<GameObject>();
			sleighComponent.gameObject.SetActive(false);
			presentBoxPrefab.SetActive(false);
		}

		public void ActiveNormalSantaComponents()
		{
			santaComponents = normalSantaComponents;
		}

		public void ActiveFreespinSantaComponents()
		{
			santaComponents = freeSpinSantaComponents;
		}

		public void ShowSanta()
		{
			playingSantaAnimation = true;
			audioController.PlayAudio(AudioEntity.MainEvent, "WinSFX_Santa");
			// Int Range excludes the upper bound, so any santaComponents index can be picked; an
			// empty array fails here.
			int randomIndex = UnityEngine.Random.Range(0, santaComponents.Length);
			santaComponents[randomIndex].Play("Play");
			CancelInvoke("SantaAnimationCompleted");
			Invoke("SantaAnimationCompleted", santaAnimationDuration);
		}

		void SantaAnimationCompleted()
		{
			playingSantaAnimation = false;
			onSantaAnimationCompleted.Invoke();

			if (sleighAnimationPending)
			{
				sleighAnimationPending = false;
				ExecuteStartSleighAnimationCycle();
			}
		}

		public void TriggerSledgeAnimationCycle(List<Vector3> landingDestinations)
		{
			this.landingDestinations = landingDestinations;
			SortLandingDestinations();

			// While Santa is playing the cycle is only flagged; a second trigger in that time
			// replaces the destinations but still starts just one cycle.
			if (!playingSantaAnimation)
				ExecuteStartSleighAnimationCycle();
			else
				sleighAnimationPending = true;
		}

		public void ClearAllWildObjects()
		{
			for (int i = 0; i < generatedObjects.Count; i++)
			{
				Destroy(generatedObjects[i]);
			}
			generatedObjects = new List<GameObject>();
		}

		void ExecuteStartSleighAnimationCycle()
		{
			StartCoroutine(ExecutePlaySleighAudio());
			sleighComponent.gameObject.SetActive(true);
			sleighComponent.Play("Play");
			CancelInvoke("SleighAnimationCompleted");
			Invoke("SleighAnimationCompleted", sleighAnimationDuration);
		}

		IEnumerator ExecutePlaySleighAudio()
		{
			yield return new WaitForSeconds(sleighAdioPlayDelay);
			audioController.PlayAudio(AudioEntity.MainEvent, "Santa_Sleigh_Crossing");
		}

		void SleighAnimationCompleted()
		{
			StartCoroutine(ExecuteGeneratePresentBoxes());
		}

		/// <summary>
		/// Each box waits presentBoxDropInterval first: three destinations at 0.1 s land at 0.1,
		/// 0.2 and 0.3 s after the sleigh ends, and the cycle completes
		/// singlePresentBoxPresentDuration after the last one.
		/// </summary>
		IEnumerator ExecuteGeneratePresentBoxes()
		{
			for (int i = 0; i < landingDestinations.Count; i++)
			{
				yield return new WaitForSeconds(presentBoxDropInterval);
				GeneratePresentBox(CalculateRelativePos(landingDestinations[i]));
			}

			yield return new WaitForSeconds(singlePresentBoxPresentDuration);
			SleighAnimationCycleCompleted();
		}

		void SleighAnimationCycleCompleted()
		{
			sleighComponent.gameObject.SetActive(false);
			onSleighAnimationCycleCompleted.Invoke();
		}

		void GeneratePresentBox(Vector3 destination)
		{
			GameObject presentBox = Instantiate(presentBoxPrefab);
			presentBox.SetActive(true);
			presentBox.transform.SetParent(transform);
			presentBox.transform.localScale = Vector3.one;
			presentBox.GetComponent<GenericUnityEventTriggerHandler>().TriggerEvent("Start");

			UITransitionHandler transitionHandler = presentBox.GetComponent<UITransitionHandler>();
			transitionHandler.transformMoveTransitionExecutor.startPos = destination + new Vector3(0, 500, 0);
			transitionHandler.transformMoveTransitionExecutor.endPos = destination;

			transitionHandler.Show();

			generatedObjects.Add(presentBox);
			audioController.PlayAudio(AudioEntity.MainEvent, "Santa_Box_Landing");
		}

		Vector3 CalculateRelativePos(Vector3 worldPos)
		{
			// Turns a world position into this transform's local units using only the x scale and
			// no rotation: world (3, 2, 0) with position (1, 0, 0) and lossyScale.x 0.01 gives
			// (200, 200, 0).
			return (worldPos - transform.position) / transform.lossyScale.x;
		}

		/// <summary>
		/// Selection sort by descending y, so boxes drop from the top down; strict &gt; keeps the
		/// earliest of equal y values first, e.g. y values 1, 5, 3 come out as 5, 3, 1.
		/// </summary>
		void SortLandingDestinations()
		{
			List<Vector3> newList = new List<Vector3>();
			while (landingDestinations.Count != 0)
			{
				int result = 0;
				float MinFloat = Single.MinValue;
				for (int i = 0;i < landingDestinations.Count; i ++)//Find up most
				{
					if(landingDestinations[i].y > MinFloat)
					{
						result = i;
						MinFloat = landingDestinations[i].y;
					}
				}
				newList.Add (landingDestinations [result]); //Add up most
				landingDestinations.RemoveAt(result); //Remove up most
			}
			landingDestinations = newList;
		}
	}
}
