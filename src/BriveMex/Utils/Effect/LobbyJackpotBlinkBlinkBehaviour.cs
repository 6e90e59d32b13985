using UnityEngine;
using System.Collections;

namespace BriveMex.Utils.Effect
{
	public class LobbyJackpotBlinkBlinkBehaviour : MonoBehaviour
	{
		/// <summary>
		/// undefined and swap share the value 0, so every check against undefined also matches
		/// swap.
		/// </summary>
		enum BlinkPattern
		{
			undefined = 0,
			swap = 0,
			flow,
			beat
		}
		
		RectTransform[] blinkBlinkArray;
		
		WaitForSeconds shortWait = new WaitForSeconds(0.5f);
		WaitForSeconds longWait = new WaitForSeconds(2f);
		
		[SerializeField]
		BlinkPattern currentBlinkPattern;
		
		const float swapInterval = 15f;
		float currentTime;
		
		// Use this for initialization
		void Start ()
		{
			// The array includes this object's own RectTransform at index 0, which is why every
			// loop starts at 1.
			blinkBlinkArray = GetComponentsInChildren<RectTransform>();
			
			Reset();
			
			StartCoroutine(StartBlinkBlink());
		}
		
		private void FixedUpdate()
		{
			if (currentBlinkPattern != BlinkPattern.undefined)
				{}
		}
		
		public void NotifyReceiveBeat()
		{
			if (blinkBlinkArray != null && currentBlinkPattern == BlinkPattern.beat)
			{
				for (int i = 1; i < blinkBlinkArray.Length; i++)
					blinkBlinkArray[i].gameObject.SetActive(!blinkBlinkArray[i].gameObject.activeInHierarchy);
			}
		}
		
		private void Reset()
		{
			for (int i = 1; i < blinkBlinkArray.Length; i++)
			{
				switch (currentBlinkPattern)
				{
					case BlinkPattern.undefined:
					case BlinkPattern.beat:
						// Odd and even children start in opposite states, so toggling them all
						// makes them alternate.
						blinkBlinkArray[i].gameObject.SetActive(i % 2 == 0);
						break;
					case BlinkPattern.flow:
						blinkBlinkArray[i].gameObject.SetActive(false);
						break;
				}
			}
		}
		
		IEnumerator StartBlinkBlink()
		{
			int startNode = 1;
			int endNode = startNode;
			
			int blinkCount = blinkBlinkArray.Length;
			// With the root counted, 9 RectTransforms give a window of about 2 lights in flow
			// mode.
			int flowActiveCount = blinkCount / 4;
			
			while(true)
			{
				switch (currentBlinkPattern)
				{
					
					// Swap all blinking on and off sequentially
					case BlinkPattern.undefined:
						for (int i = 1; i < blinkCount; i++)
						{
							blinkBlinkArray[i].gameObject.SetActive(!blinkBlinkArray[i].gameObject.activeInHierarchy);
						}
					
						yield return shortWait;
						break;
					case BlinkPattern.flow:
						// Deactivate preceding blink		
						if (startNode - 1 > 0)
						{
							blinkBlinkArray[startNode - 1].gameObject.SetActive(false);
						}
					
						// Activate right currently by the startNode and endNode
						for (int i = startNode; i < endNode; i++)
						{
							blinkBlinkArray[i].gameObject.SetActive(true);
						}
					
						// handling cases when startNode is trop and all blink are drained, reinitialize the startPointer
						bool hasEnd = startNode + 1 == blinkCount;
					
						// Adjust startNode if the difference between startNode and endNode is greater than flow active count OR endNode has
						// reached the last blink node --> we don't wanna deactivate all blink at once so we enforce the startNode to properly increment once
						// to make sure there's no empty blink emitted
						startNode = (endNode - startNode > flowActiveCount || endNode == blinkCount - 1) && startNode + 1 < blinkCount ? startNode + 1 : startNode;
				
						// Always adjust endNode to move to the next outstanding blink node
						endNode = endNode + 1 < blinkCount ? endNode + 1 : endNode;
					
						if (hasEnd)		// reset startNode and endNode to the initial values, we're dealing with dead end here
						{
							startNode = 1;
							endNode = startNode;
						}
					
						// flow advances one step per rendered frame, so its speed depends on the
						// frame rate.
						yield return null;
						break;
					case BlinkPattern.beat:
						// beat stops the coroutine; lights then change only through
						// NotifyReceiveBeat.
						yield break;
					default: 
						yield return null;
						break;
				}
			}
		}
	}
}
