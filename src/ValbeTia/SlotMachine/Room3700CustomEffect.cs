/*
 * Plays a scripted zoom, shake and arrow sequence on the free-spin reels. AnimateArrowReel queues
 * five steps on a SequentialWorker. Each step advances the queue itself, through a delayed call or
 * a tween's completion calling NextTask, so the steps run one after another. Start must have run
 * first, since it captures the default scales of the top mask and background and creates the
 * worker.
 */
namespace ValbeTia.SlotMachine
{
	using OneSDK.StarterPack.Net;
	using UnityEngine;

    public class Room3700CustomEffect : MonoBehaviour
    {
		/// <summary>
		/// Shake distances: each target moves down by its value in 0.1 s, then back up in 0.2 s.
		/// </summary>
		public float freeSpinReelObjectsMove = 30f;
		public float reelContentMove = 0.2f;
		public float topMaskMove = 0.1f;

		public GameObject topMask;
		public GameObject freeSpinBg;
		public GameObject reelContent;
		public GameObject[] freeSpinReelObjects;
		public GameObject arrowParticle;
		public GameObject arrowOnReel;

		private Vector3 defaultScaleBG;
		private Vector3 targetScaleBG;

		private Vector3 miniScale;
		private Vector3 oriScale;

		private Vector3 targetScaleTopMask;
		private Vector3 defaultScaleTopMask;

		private SequentialWorker sequenceWork;

		void Start()
		{
			defaultScaleTopMask = topMask.transform.localScale;
			defaultScaleBG = freeSpinBg.transform.localScale;
			// Reel objects and content shrink to 0.9 and return to oriScale (1,1,1). The
			// background and top mask go to fixed vectors and return to the scales captured above.
			miniScale = new Vector3(0.9f, 0.9f, 1f);
			oriScale = new Vector3(1f, 1f, 1f);
			targetScaleBG = new Vector3(0.5f, 0.42f, 1f);
			targetScaleTopMask = new Vector3(3.78f, 0.36f, 0.4f);
			sequenceWork = new SequentialWorker();
		}

        public void AnimateArrowReel()
        {
			// The order is zoom in, shake, arrow, shake again, restore. Calling this again adds
			// five more tasks to the same worker.
			sequenceWork.AddTask(ReelZoomIn);
			sequenceWork.AddTask(ShakeReel);
			// The lambda calls ActiveArrow with its default argument, true.
			sequenceWork.AddTask(() => ActiveArrow());
			sequenceWork.AddTask(ShakeReel);
			sequenceWork.AddTask(ReelZoomRestore);
			sequenceWork.StartTask();
        }

		public void ReelZoomIn()
		{
			for (int i = 0; i < freeSpinReelObjects.Length; i++)
			{
				LeanTween.scale(freeSpinReelObjects[i], miniScale, 0.5f);    
			}
			LeanTween.scale(reelContent, miniScale, 0.5f);
			LeanTween.scale(freeSpinBg, targetScaleBG, 0.5f);
			LeanTween.scale(topMask, targetScaleTopMask, 0.5f);
			// The next step is triggered by a 0.5 s timer that matches the scale tweens, not by a
			// tween completing.
			LeanTween.delayedCall(gameObject, .5f, sequenceWork.NextTask);
		}

		public void ShakeReel()
		{
			for (int i = 0; i < freeSpinReelObjects.Length; i++)
			{
				// The down target comes from the position at call time. The up move 0.1 s later
				// reads the position again, so it lands on the start only if the down tween has
				// finished.
				LeanTween.moveLocal(freeSpinReelObjects[i], new Vector3(freeSpinReelObjects[i].transform.localPosition.x, freeSpinReelObjects[i].transform.localPosition.y - freeSpinReelObjectsMove, freeSpinReelObjects[i].transform.localPosition.z), .1f);
			}
			LeanTween.delayedCall(gameObject, 0.1f, () =>
			{
				for (int i = 0; i < freeSpinReelObjects.Length; i++)
				{
					LeanTween.moveLocal(freeSpinReelObjects[i], new Vector3(freeSpinReelObjects[i].transform.localPosition.x, freeSpinReelObjects[i].transform.localPosition.y + freeSpinReelObjectsMove, freeSpinReelObjects[i].transform.localPosition.z), .2f);
				}
			});

            LeanTween.moveLocal(reelContent, new Vector3(reelContent.transform.localPosition.x, reelContent.transform.localPosition.y - reelContentMove, reelContent.transform.localPosition.z), .1f).setOnComplete(() =>
            {
				LeanTween.moveLocal(reelContent, new Vector3(reelContent.transform.localPosition.x, reelContent.transform.localPosition.y + reelContentMove, reelContent.transform.localPosition.z), .2f);
            });

			// Only the top mask's return tween advances the worker. The reel objects and content
			// shake alongside it, 0.3 s in total each.
			LeanTween.moveLocal(topMask, new Vector3(topMask.transform.localPosition.x, topMask.transform.localPosition.y - topMaskMove, topMask.transform.localPosition.z), .1f).setOnComplete(() => {
				LeanTween.moveLocal(topMask, new Vector3(topMask.transform.localPosition.x, topMask.transform.localPosition.y + topMaskMove, topMask.transform.localPosition.z), .2f).setOnComplete(() => sequenceWork.NextTask());
			});
		}

        /// <summary>
        /// Shows the particle, then the on-reel arrow after 1 s, and advances the queue after 5 s.
        /// Reset calls this with false, which hides the particle but still schedules NextTask 5 s
        /// later.
        /// </summary>
        public void ActiveArrow(bool isActive = true)
		{
			arrowParticle.SetActive(isActive);
			if (isActive)
			{
                LeanTween.delayedCall(gameObject, 1f, () => ActiveArrowOnReel(true));
			}
            LeanTween.delayedCall(gameObject, 5f, sequenceWork.NextTask);
        }
        
		public void ActiveArrowOnReel(bool isActive = true)
        {
			arrowOnReel.SetActive(isActive);
        }

		public void ReelZoomRestore()
		{
			for (int i = 0; i < freeSpinReelObjects.Length; i++)
			{
				LeanTween.scale(freeSpinReelObjects[i], oriScale, 0.5f);
			}
			LeanTween.scale(reelContent, oriScale, 0.5f);
			LeanTween.scale(freeSpinBg, defaultScaleBG, 0.5f);
			// Fades the on-reel arrow's CanvasGroup from 1 to 0 over the same 0.5 s as the scale
			// restore.
			LeanTween.value(gameObject, 1f, 0f, 0.5f).setOnUpdate(
				(floatValue) =>
				SetArrowOnReelAlpha(floatValue));
			// Reset runs only after the top mask has finished scaling back.
			LeanTween.scale(topMask, defaultScaleTopMask, 0.5f).setOnComplete(Reset);
		}

		void SetArrowOnReelAlpha(float alphaValue)
		{
			arrowOnReel.GetComponent<CanvasGroup>().alpha = alphaValue;
		}
        
		void Reset()
        {
			// Alpha returns to 1 before hiding, so the arrow is fully opaque the next time it is
			// activated.
			arrowOnReel.GetComponent<CanvasGroup>().alpha = 1f;
			ActiveArrowOnReel(false);
            ActiveArrow(false);
        }
    }
}
