/*
 * Shows win announcements one after another in a single banner. HandleBroadcast queues each entry
 * and starts the display coroutine only when the queue was empty. The coroutine shows the head
 * entry for broadcastAliveTime seconds, removes it and repeats until the queue is drained, so
 * entries added meanwhile wait their turn. The icon for each win type is picked from the inspector
 * table.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

namespace MinoDex.Fish10
{
	public class BroadcastController : MonoBehaviour
	{

		public enum WinType
		{
			GoldenFrog,
			GoldenPot,
			Chaishen,
			Roulette,
			Envelope,
		}
		[SerializeField] private GameObject holder;
		[SerializeField] private Text userNameText;
		[SerializeField] private Text winRatioText;
		[SerializeField] private Image iconIamge;
		[SerializeField] private Text winAmountText;
		/// <summary>
		/// Seconds each entry stays on screen; it is passed to WaitForSeconds, so it follows scaled
		/// game time.
		/// </summary>
		[SerializeField] private float broadcastAliveTime = 1;
		[SerializeField] private WinTypeSpriteData[] winTypeSpriteDatas;

		[Serializable]
		public class WinTypeSpriteData
		{
		public WinType winType;
		public Sprite sprite;

		}

		/// <summary>
		/// Pending entries in arrival order; the head stays in the list while it is displayed.
		/// </summary>
		List<BroadcastData> broadcastDataList = new List<BroadcastData>();
		private Coroutine executeCoroutine;

		public class BroadcastData
		{
			//變數
			public string userName;
			public WinType winType;
			public float winRatio;
			public float winAmount;
			public BroadcastData (string userName, WinType winType, float winRatio, float winAmount)
			{
				this.userName = userName;
				this.winType = winType;
				this.winRatio = winRatio;
				this.winAmount = winAmount;
				//建構子的實作
			}
		}

		private void Awake ()
		{
			holder.SetActive (false);
		}
		public void TestPush(){
			// Queues a sample envelope win with ratio 200 and amount 8000.
			HandleBroadcast(new BroadcastController.BroadcastData("sample_player", BroadcastController.WinType.Envelope, 200, 8000));
		}

		public void HandleBroadcast (BroadcastData data)
		{
			broadcastDataList.Add (data);
			Debug.LogError (broadcastDataList.Count);
			// A count of exactly one means the list was empty before this entry, so no display
			// loop is running. With a higher count, the running loop reaches the new entry by
			// itself.
			if (broadcastDataList.Count == 1)
			{
				if (executeCoroutine != null)
				{
					StopCoroutine (executeCoroutine);
				}
				executeCoroutine = StartCoroutine (CoroutineBroadcastExecution ());
			}
		}

		private IEnumerator CoroutineBroadcastExecution ()
		{
			holder.SetActive (false);
			while (broadcastDataList.Count != 0)
			{
				BroadcastData targetData = broadcastDataList [0];
				userNameText.text = targetData.userName;
				// Ratio and amount are cast to int, which drops any fraction: an amount of 8000.75
				// shows as 8000.
				winRatioText.text = ((int) targetData.winRatio).ToString ();
				iconIamge.sprite = GetIconSprite (targetData.winType);
				winAmountText.text = ((int) targetData.winAmount).ToString ();
				holder.SetActive (true);
				yield return new WaitForSeconds (broadcastAliveTime);
				holder.SetActive (false);
				// The entry is removed only after its display time, which keeps the count above
				// zero so HandleBroadcast does not start a second loop.
				broadcastDataList.RemoveAt (0);
				Debug.LogError ("erm.....");
			}
		}

		/// <summary>
		/// Returns the first sprite whose win type matches, or null when the table has none for
		/// that type.
		/// </summary>
		private Sprite GetIconSprite (WinType targetWinType)
		{
			for (int i = 0; i < winTypeSpriteDatas.Length; i++)
			{
				if (winTypeSpriteDatas [i].winType == targetWinType)
				{
					return winTypeSpriteDatas [i].sprite;
				}
			}
			return null;
		}

	}
}
