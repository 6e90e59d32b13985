/*
 * Drives a DragonBones armature through queues of animations described by short strings, then
 * returns it to idle. FadeInAnimation and SmoothFadeAnimation fill animationQueues, whose head is
 * the item now playing. Each item schedules the next step with Invoke by method name:
 * AnimationCompletedHandler while items remain, and ResumeIdle after the last one. Idle is either
 * one looping key or, when DetailedIdleProperties has entries, a weighted random clip picked again
 * after each play. Every started clip is announced through onAnimationPlayed and, when set,
 * stateReporter.
 */
using UnityEngine;
using DragonBones;
using System.Collections.Generic;
using System;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class DragonBoneStateMachine : MonoBehaviour
	{
		[Serializable]
		public class DetailedIdleProperties
		{
			[System.Serializable]
			public class Properties
			{
				public string key;
				public float proportion;
			}
			
			[SerializeField]
			private Properties[] propertieses = new Properties[0];
			
			/// <summary>
			/// Cumulative thresholds, one fewer than the entries. Slot i holds the summed share of
			/// every entry after i.
			/// </summary>
			private float[] idleProportionList;
			
			private Dictionary<int, AnimationData> animationDataDictionary;
			
			public void Setup(UnityArmatureComponent uacComponent)
			{
				this.animationDataDictionary = new Dictionary<int, AnimationData>();

				// With no entries nothing else is built. HaveValidProperties then returns false,
				// the owner stays out of detailed mode, and AcquireIdleAnimationData is never
				// reached.
				if (this.propertieses == null || this.propertieses.Length == 0)
				{
					return;
				}
				
				for (int i = 0; i < this.propertieses.Length; i++)
				{
					this.animationDataDictionary.Add(i, uacComponent.animation.animations[this.propertieses[i].key]);
				}

				this.CalculateProportion();
			}

			/// <summary>
			/// Draws a number in [0,1] and walks the thresholds from the last. The first threshold
			/// the draw does not exceed picks the entry just after it; if none matches, entry 0 is
			/// used. With weights 2,1,1 the thresholds are 0.5 and 0.25, so a draw of 0.2 picks
			/// entry 2, 0.4 picks entry 1 and 0.7 picks entry 0. A single entry leaves the list
			/// empty and always returns entry 0.
			/// </summary>
			public AnimationData AcquireIdleAnimationData()
			{
				float result = UnityEngine.Random.Range(0f, 1f);
				int index = 0;

				for (int i = this.idleProportionList.Length - 1; i >= 0; i--)
				{
					if (result <= this.idleProportionList[i])
					{
						index = i + 1;
						break;
					}
				}
				
				return this.animationDataDictionary[index];
			}

			public bool HaveValidProperties()
			{
				return this.propertieses != null && this.propertieses.Length != 0;
			}

			/// <summary>
			/// Weights need not sum to one because each is divided by the total. The last slot gets
			/// the final weight's share, and each earlier slot adds the next entry's share to the
			/// slot after it.
			/// </summary>
			private void CalculateProportion()
			{
				float[] proportionValue = new float[this.propertieses.Length];
				float totalQuantity = 0f;
				
				for (int i = 0; i < this.propertieses.Length; i++)
				{
					proportionValue[i] = this.propertieses[i].proportion;

					totalQuantity += proportionValue[i];
				}
				
				this.idleProportionList = new float[this.propertieses.Length - 1];

				for (int i = 1; i < this.propertieses.Length; i ++)
				{
					int idleProportionIndex = this.idleProportionList.Length - i;
					float previousIndexValue = i == 1 ? 0f : this.idleProportionList[idleProportionIndex + 1];
					
					this.idleProportionList[idleProportionIndex] = previousIndexValue + proportionValue[idleProportionIndex + 1] / totalQuantity;
				}
			}
		}

		public class AnimationQueueItem
		{
			public AnimationData animationData;
			public uint startFrame;
			public float startTime;

			public AnimationQueueItem(AnimationData animationData, uint startFrame)
			{
				this.animationData = animationData;
				this.startFrame = startFrame;
			}

			/// <summary>
			/// Converts the remaining frames to seconds at a fixed 30 frames per second, so a
			/// 60-frame clip started at frame 15 lasts 45/30 = 1.5 seconds. This value sets when
			/// the next queued step fires.
			/// </summary>
			public float GetDuration()
			{
				return (this.animationData.frameCount - this.startFrame) / 30.0f;
			}
		}

		[SerializeField]
		private UnityArmatureComponent dragonBoneComponent;
		
		[SerializeField]
		private string idleAnimationKey;

		[SerializeField]
		private DetailedIdleProperties detailedIdleProperties;
		
		[SerializeField]
		private GenericUnityEventTriggerHandler stateReporter;

		[SerializeField]
		private bool defaultPlayOnce;

		public Action<string> onAnimationPlayed;

		/// <summary>
		/// Items in play order, with index 0 playing now. ResumeIdle empties the list, so an empty
		/// or null list means idle.
		/// </summary>
		private List<AnimationQueueItem> animationQueues;

		private bool detailedIdleMode;

		/// <summary>
		/// While this is true, ResumeIdle does nothing. The last queued clip stays as it is, and
		/// its item stays in the queue.
		/// </summary>
		private bool disableIdle;


		private void Awake()
		{
		}

		/// <summary>
		/// Idle data is built before ResumeIdle so that a detailed pick finds its dictionary and
		/// thresholds.
		/// </summary>
		private void Start()
		{
			if (this.detailedIdleProperties != null)
			{
				this.detailedIdleProperties.Setup(this.dragonBoneComponent);
			}
			
			this.detailedIdleMode = this.detailedIdleProperties != null && this.detailedIdleProperties.HaveValidProperties();
			this.ResumeIdle();
		}

		/// <summary>
		/// Plays the request only while no queued item remains. During a sequence, including its
		/// last item, the request is dropped.
		/// </summary>
		public void FdeInAnimationIfIdle(string parameter)
		{
			if (this.animationQueues == null || this.animationQueues.Count == 0)
			{
				this.FadeInAnimation(parameter);
			}
		}

		/// <summary>
		/// Parts are separated by '/'. Each part is a key, optionally followed by '&gt;frame' for
		/// the start frame and then '-count' for repeats. For example, 'intro&gt;10-2/loop' queues
		/// intro twice from frame 10 and then loop once. Pending steps are cancelled and the queue
		/// is replaced, so this call interrupts whatever is playing.
		/// </summary>
		public void FadeInAnimation(string parameter)
		{
			if (this.dragonBoneComponent == null || this.dragonBoneComponent.animation == null)
			{
				return;
			}

			this.CancelInvoke("ResumeIdle");
			this.CancelInvoke("AnimationCompletedHandler");
			
			this.animationQueues = new List<AnimationQueueItem>();
			string[] animationKeys = parameter.Split('/');
			
			for (int i = 0; i < animationKeys.Length; i++)
			{
				// Splitting on '-' first means the count must come after the start frame. A
				// non-numeric count or frame makes the parse throw.
				string[] eachParameter = animationKeys[i].Split('-');
				
				string key = eachParameter[0];
				uint startFrame = 0;
				int repeatCount = 1;
				
				if (eachParameter.Length == 2)
				{
					repeatCount = int.Parse(eachParameter[1]);
				}

				if (eachParameter[0].Contains(">"))
				{
					string[] innerKeys = eachParameter[0].Split('>');
					key = innerKeys[0];
					startFrame = uint.Parse(innerKeys[1]);
				}

				AnimationData data = this.dragonBoneComponent.animation.animations[key];

				if (data == null)
				{
					Debug.LogError("on " + this.gameObject.name + " : DragonBoneStateMachine, received request to play unexisted animation: " + key);
				}
				
				for (int j = 0; j < repeatCount; j++)
				{
					this.animationQueues.Add(new AnimationQueueItem(data, startFrame));
				}
			}
			
			// Plays the head without removing it, since nothing has finished yet.
			this.AnimationCompletedHandler(true);
		}
		
		/// <summary>
		/// Jumps the head clip to frameCount and announces it. The queue and any pending Invoke
		/// keep their timing. The queue must not be empty.
		/// </summary>
		public void SkipCurrentAnimationByFrame(int frameCount)
		{
			if (this.dragonBoneComponent == null || this.dragonBoneComponent.animation == null)
			{
				return;
			}

			this.dragonBoneComponent.animation.GotoAndPlayByFrame(this.animationQueues[0].animationData.name, (uint)frameCount, -1);
			
			this.FireAnimationPlayedCallback(this.animationQueues[0].animationData.name);
		}

		/// <summary>
		/// The parameter is 'target&gt;part/part', where each part is a key with an optional
		/// '-count'. If the target clip is playing and a queue exists, the head is kept, or the
		/// target is added as head when the queue is empty. Later items are dropped, and the new
		/// parts play once the target's remaining time runs out. Otherwise a new queue starts at
		/// once.
		/// </summary>
		public void SmoothFadeAnimation(string parameter)
		{
			this.CancelInvoke("ResumeIdle");
			this.CancelInvoke("AnimationCompletedHandler");
			
			string[] keyHalf = parameter.Split('>');
			string targetKey = keyHalf[0];
			string[] animationKeys = keyHalf[1].Split('/');
			DragonBones.AnimationState aniClip = dragonBoneComponent.animation.GetState(targetKey);
			
			bool widthroadMode = false;
			
			if (this.animationQueues == null || aniClip == null || !aniClip.isPlaying)
			{
				this.animationQueues = new List<AnimationQueueItem>();
			}
			else
			{
				widthroadMode = true;
				
				if (this.animationQueues.Count == 0)
				{
					this.animationQueues.Add(new AnimationQueueItem(this.dragonBoneComponent.animation.animations[targetKey], 0));
				}
				
				for (int i = this.animationQueues.Count - 1; i >= 1; i--)
				{
					this.animationQueues.RemoveAt(i);
				}
				
				// For a 2.0-second clip at 0.5 seconds, this fires after 1.5 seconds. The head is
				// then removed and the first new part plays.
				this.Invoke("AnimationCompletedHandler", aniClip._duration - aniClip.currentTime);
			}

			for (int i = 0; i < animationKeys.Length; i++)
			{
				string[] eachParameter = animationKeys[i].Split('-');
				
				string key = eachParameter[0];
				int repeatCount = 1;
				
				if (eachParameter.Length == 2)
				{
					repeatCount = int.Parse(eachParameter[1]);
				}

				AnimationData data = this.dragonBoneComponent.animation.animations[key];

				for (int j = 0; j < repeatCount; j++)
				{
					this.animationQueues.Add(new AnimationQueueItem(data, 0));
				}
			}
			
			if (!widthroadMode)
			{
				this.AnimationCompletedHandler(true);
			}
		}

		public void SetDisableIdle(bool disableIdle)
		{
			this.disableIdle = disableIdle;
		}

		/// <summary>
		/// Removes the finished head unless skipRemove is set, then plays the new head. The
		/// follow-up is ResumeIdle if that head is the last item, and another call of this method
		/// otherwise.
		/// </summary>
		private void AnimationCompletedHandler(bool skipRemove = false)
		{
			if (!skipRemove)
			{
				this.animationQueues.RemoveAt(0);
			}
			
			this.FadeAnimation(this.animationQueues[0], this.animationQueues.Count == 1 ? "ResumeIdle" : "AnimationCompletedHandler");
		}

		/// <summary>
		/// Invoke calls a method by name with no arguments; this overload gives those scheduled
		/// calls the removing path.
		/// </summary>
		private void AnimationCompletedHandler()
		{
			this.AnimationCompletedHandler(false);
		}

		private void FadeAnimation(AnimationQueueItem item, string invokeMethod)
		{
			item.startTime = Time.time;
			
			this.dragonBoneComponent.animation.FadeIn(item.animationData.name, -1f, this.defaultPlayOnce ? 1 : -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
			
			if (item.startFrame != 0)
			{
				this.dragonBoneComponent.animation.GotoAndPlayByFrame(item.animationData.name, item.startFrame, -1);
			}

			// Cancelling first keeps at most one pending call of each name.
			this.CancelInvoke(invokeMethod);
			this.Invoke(invokeMethod, item.GetDuration());
			
			this.ReportState(item.animationData.name);
			
			this.FireAnimationPlayedCallback(item.animationData.name);
		}

		public void ResumeIdle()
		{
			if (this.disableIdle)
			{
				return;
			}
			
			this.animationQueues = new List<AnimationQueueItem>();
			
			if (this.detailedIdleMode)
			{
				// Each detailed idle clip plays once and then reschedules ResumeIdle for its own
				// duration, so a fresh weighted pick follows every clip.
				AnimationData data = this.detailedIdleProperties.AcquireIdleAnimationData();

				this.dragonBoneComponent.animation.FadeIn(data.name, 0f, 1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
				this.CancelInvoke("ResumeIdle");
				this.Invoke("ResumeIdle", data.duration);
				this.ReportState(data.name);
				this.FireAnimationPlayedCallback(data.name);
			}
			else
			{
				this.dragonBoneComponent.animation.FadeIn(this.idleAnimationKey, 0f, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
				this.FireAnimationPlayedCallback(this.idleAnimationKey);
			}
			
			// In detailed mode the reporter receives the clip name and then "Idle"; in plain mode
			// it receives only "Idle".
			this.ReportState("Idle");
		}

		private void ReportState(string key)
		{
			if (this.stateReporter != null)
			{
				this.stateReporter.TriggerEvent(key);
			}
		}

		private void FireAnimationPlayedCallback(string key)
		{
			if (this.onAnimationPlayed != null)
			{
				this.onAnimationPlayed(key);
			}
		}
	}
}
