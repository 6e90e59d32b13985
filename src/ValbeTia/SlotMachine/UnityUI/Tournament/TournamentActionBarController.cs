/*
 * Shows a stream of tournament player actions as pooled UI items. ApplyData reduces each entry's
 * action flags to one displayable action, queues it, and starts the draining coroutine if none is
 * running. That coroutine shows one queued item every presentInterval seconds. Each item gets its
 * own timer that returns it to the pool after singlePresentAliveTime. Setup must be called before
 * ApplyData, because it creates the node pool that AcquireNode reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils.UI;
using BriveMex.Tournament;

namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
	public class TournamentActionBarController : MonoBehaviour
	{
		public class RawData
		{
			public string playerName;
			public TournamentPlayerActionType actionType;
			public Texture profileImage;

			public RawData(string playerName, TournamentPlayerActionType actionType, Texture profileImage)
			{
				this.playerName = playerName;
				this.actionType = actionType;
				this.profileImage = profileImage;
			}
		}

		[Serializable]
		public class ActionSpriteReference
		{
			public TournamentPlayerActionType actionType;
			public Sprite targetSprite;
		}

		public class ExecutionProperties
		{
			public TournamentPlayerActionType actionType;
			public RawData data;

			public ExecutionProperties(TournamentPlayerActionType actionType, RawData data)
			{
				this.actionType = actionType;
				this.data = data;
			}
		}

		[SerializeField] private ContentSectionItem itemPrefab;
		[SerializeField] private RectTransform holder;
		[SerializeField] private RectTransform poolHolder;

		private List<ContentSectionItem> nodePool;

		[SerializeField] private ActionSpriteReference[] actionSpriteReferences;

		/// <summary>
		/// Ten items are made up front and more are made on demand. With 0.7 s between items and
		/// 2.16 s on screen, about four items are visible at once.
		/// </summary>
		private int initialNodePoolCount = 10;
		private float presentInterval = .7f;
		private float singlePresentAliveTime = 2.16f;

		private List<ExecutionProperties> pendingExecutionProperties = new List<ExecutionProperties>();

		private Coroutine generalExecutionCoroutine;

		private float slotDistance = 100.0f;

		public void Setup()
		{
			SetupNodeHandling();
			SetupExecution();
		}

		/// <summary>
		/// A fixed priority order picks one action per entry: an entry flagged both MegaWin and
		/// FreeSpin shows only MegaWin. Entries with none of these flags are skipped. Calling this
		/// while the coroutine runs only appends to the queue it is draining.
		/// </summary>
		public void ApplyData(RawData[] rawDatas)
		{
			for (int i = 0; i < rawDatas.Length; i++)
			{
				RawData targetData = rawDatas[i];
				TournamentPlayerActionType currentActionType = TournamentPlayerActionType.NoChanged;

				if (HasFlag(targetData.actionType, TournamentPlayerActionType.BigWin))
				{
					currentActionType = TournamentPlayerActionType.BigWin;
				}
				else if (HasFlag(targetData.actionType, TournamentPlayerActionType.MegaWin))
				{
					currentActionType = TournamentPlayerActionType.MegaWin;
				}
				else if (HasFlag(targetData.actionType, TournamentPlayerActionType.SuperWin))
				{
					currentActionType = TournamentPlayerActionType.SuperWin;
				}
				else if (HasFlag(targetData.actionType, TournamentPlayerActionType.UltraWin))
				{
					currentActionType = TournamentPlayerActionType.UltraWin;
				}
				else if (HasFlag(targetData.actionType, TournamentPlayerActionType.Bonus))
				{
					currentActionType = TournamentPlayerActionType.Bonus;
				}
				else if (HasFlag(targetData.actionType, TournamentPlayerActionType.FreeSpin))
				{
					currentActionType = TournamentPlayerActionType.FreeSpin;
				}

				if (currentActionType == TournamentPlayerActionType.NoChanged)
					continue;

				pendingExecutionProperties.Add(new ExecutionProperties(currentActionType, targetData));
			}

			StartExecution();
		}

		/// <summary>
		/// True only when every bit of the target is set in the action.
		/// </summary>
		private bool HasFlag(TournamentPlayerActionType _playerAction, TournamentPlayerActionType _targetAction)
		{
			return (_playerAction & _targetAction) == _targetAction;
		}

		#region Node Handling

		private void SetupNodeHandling()
		{
			nodePool = new List<ContentSectionItem>();
			for (int i = 0; i < initialNodePoolCount; i++)
			{
				GenerateNode();
			}
		}

		private void GenerateNode()
		{
			ContentSectionItem generated = Instantiate<ContentSectionItem>(itemPrefab);
			generated.transform.SetParent(poolHolder);
			generated.transform.localScale = Vector3.one;
			generated.transform.rotation = Quaternion.identity;
			generated.gameObject.SetActive(false);

			nodePool.Add(generated);
		}

		/// <summary>
		/// Reuses the first inactive item. Only when all items are active is a new one made,
		/// activated and placed at the holder's origin.
		/// </summary>
		private ContentSectionItem AcquireNode()
		{
			for (int i = 0; i < nodePool.Count; i++)
			{
				if (!nodePool[i].gameObject.activeSelf)
				{
					nodePool[i].gameObject.SetActive(true);
					nodePool[i].transform.SetParent(holder);
					return nodePool[i];
				}
			}

			GenerateNode();
			nodePool[nodePool.Count - 1].gameObject.SetActive(true);
			nodePool[nodePool.Count - 1].transform.SetParent(holder);
			nodePool[nodePool.Count - 1].transform.localPosition = Vector3.zero;
			return nodePool[nodePool.Count - 1];
		}

		/// <summary>
		/// Reparents the item under poolHolder and deactivates it; being inactive is what marks it
		/// free for AcquireNode.
		/// </summary>
		private void DisposeNode(ContentSectionItem targetNode)
		{
			targetNode.transform.SetParent(poolHolder);
			targetNode.gameObject.SetActive(false);
		}

		#endregion

		#region Execution

		private void SetupExecution()
		{
			pendingExecutionProperties = new List<ExecutionProperties>();
		}

		/// <summary>
		/// Only one draining coroutine runs at a time. The reference is cleared when the queue
		/// empties, so the next ApplyData can start a new one.
		/// </summary>
		private void StartExecution()
		{
			if (generalExecutionCoroutine != null)
				return;

			generalExecutionCoroutine = StartCoroutine(GeneralExecution());
		}

		private IEnumerator GeneralExecution()
		{
			while (pendingExecutionProperties.Count != 0)
			{
				// The entry is removed only after the wait, so the queue's head is the item
				// currently being presented.
				ExecutionProperties targetProp = pendingExecutionProperties[0];
				ContentSectionItem targetNode = AcquireNode();

				string nameString = targetProp.data.playerName;
				// Names longer than eight characters are cut to eight plus an ellipsis: ABCDEFGHIJ
				// becomes ABCDEFGH...
				if (nameString.Length > 8)
				{
					nameString = nameString.Substring(0, 8) + "...";
				}

				targetNode.SetProperties("PlayerName", nameString);
				targetNode.SetProperties("ProfileImage", targetProp.data.profileImage);
				targetNode.SetProperties("ActionImage", GetCorrespondedActionImage(targetProp.actionType));

				// Index 0 puts the newest item first among the holder's children.
				targetNode.gameObject.GetComponent<RectTransform>().SetSiblingIndex(0);
				
				// Each item's timer runs apart from this loop, which lets items overlap on screen.
				StartCoroutine(DisposeExecution(targetNode));

				yield return new WaitForSeconds(presentInterval);

				pendingExecutionProperties.RemoveAt(0);
			}

			generalExecutionCoroutine = null;
		}

		private IEnumerator DisposeExecution(ContentSectionItem targetNode)
		{
			yield return new WaitForSeconds(singlePresentAliveTime);

			DisposeNode(targetNode);
		}

		private Sprite GetCorrespondedActionImage(TournamentPlayerActionType targetAction)
		{
			for (int i = 0; i < actionSpriteReferences.Length; i++)
			{
				if (actionSpriteReferences[i].actionType == targetAction)
				{
					return actionSpriteReferences[i].targetSprite;
				}
			}

			// A missing mapping logs an error and leaves the action image null.
			Debug.LogError("Missing action sprite!!");

			return null;
		}

		#endregion
	}
}
