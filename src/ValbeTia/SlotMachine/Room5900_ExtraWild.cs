/*
 * Shows a single extra wild per column. When every row of a reel shows wildSymbol, the column's
 * reel object is switched on, and a coroutine plays the show sound, reveals the effect object, and
 * reveals the icon 0.36 s later. DisableExtraWildReel hides all three object sets.
 * CancelWildTween, also run from OnDisable, stops the wild sound and hides everything. Awake must
 * run before any check, because it caches the row count.
 */
using UnityEngine;
using System.Collections;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5900_ExtraWild : MonoBehaviour
	{
		[Header("Properties")]
		public int wildSymbol = 801301;
		public float fixedPositionDelta = 0.6f;
		public float SymbolAnimationDuration = 2.0f;

		[Tooltip("This is Extra Wild. Revamp Expandable wild to handle single Extra Wild only.")]
		[Header("Extra Wild")]
		public GameObject[] extraWildReelObject;
		/// <summary>
		/// Indexed by reel column, the same way as extraWildReelObject.
		/// </summary>
		public GameObject[] extraWildIconReel;
        public GameObject[] extraWildIconEffectReel;

        public bool isBothWay;
		public bool isFixedPosExpand;
        public bool playAnimationBeforeExpend;
		public int rowToExpand;

		public AudioClip expandWildSfx;
        public AudioClip showWildSfx;

        private int row;
        private SlotMachineCore currentSlotMachine;
        private GameAudioManager audioManager;

        private bool isCheckAndActive;
        private int[] isCheckAndActivePos;

        private void Awake()
        {
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            row = currentSlotMachine.Rows();
            audioManager = FindObjectOfType<GameAudioManager>();
            isCheckAndActivePos = new int[currentSlotMachine.Cols()];
        }

        private void OnDisable()
        {
            CancelWildTween();
        }

        public void Init()
		{
			DisableExtraWildReel ();
		}

		public void DisableExtraWildReel()
		{
			for (int i = 0; i < extraWildReelObject.Length; i++) 
			{
				extraWildReelObject [i].SetActive (false);
			}

            for (int i = 0; i < extraWildIconReel.Length; i++)
            {
                extraWildIconReel[i].SetActive(false);
            }
			
            for (int i = 0; i < extraWildIconEffectReel.Length; i++)
            {
                extraWildIconEffectReel[i].SetActive(false);
            }
        }

		/// <summary>
		/// Returns true only when every row holds wildSymbol. One non-wild row makes the result
		/// false.
		/// </summary>
		public bool IsThisExpandableWildReel(GameObject slotReelObject, int reelColumn)
		{
            bool isThisWildReel = true;

            for (int i = 0; i < row; i++)
            {
                isThisWildReel = isThisWildReel && slotReelObject.GetComponent<ReelManager>().GetSlotIconManagerOnRow(i).Icon == wildSymbol;
            }

			return isThisWildReel;
		}

		public void CheckAndOpen(GameObject slotReelObject, int reelColumn)
		{
			if (!IsThisExpandableWildReel (slotReelObject, reelColumn))
				return;
            
			extraWildReelObject[reelColumn].SetActive(true);
            StartCoroutine(StarExtraWildEffect(reelColumn));
        }

        /// <summary>
        /// The effect appears first, and the icon is switched on 0.36 s later.
        /// </summary>
        private IEnumerator StarExtraWildEffect(int reelColumn)
        {
            audioManager.PlaySfx(showWildSfx, null);
            extraWildIconEffectReel[reelColumn].SetActive(true);
            yield return new WaitForSeconds(0.36f);
            extraWildIconReel[reelColumn].SetActive(true);
        }

		/// <summary>
		/// The wild sound is stopped only when an audio manager was found. The objects are hidden
		/// in either case.
		/// </summary>
		public void CancelWildTween()
		{
			if (audioManager != null)
				audioManager.StopExpandableWildSfx ();

			DisableExtraWildReel ();
		}
    }
}
