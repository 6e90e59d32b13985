/*
 * Runs the visuals for one special reel. AnimateTrailPos plays a respin award: it lights the reel,
 * locks it, shows a wild and its DragonBones eagle animation, moves a trail effect to a position
 * set by reelNumber, then shows a sprite for the respin count. SetMaskImage and StartMaskAnimation
 * show a high-pay overlay on one row. isLocked is set when the respin sequence starts and cleared
 * only when the wild is hidden, and isRaReelLock reports it. Sounds go through the
 * Room4900AudioManager found in Awake.
 */
using DragonBones;
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room4900RaReelManager : MonoBehaviour
    {
        /// <summary>
        /// Indexed directly by the respin amount, so an amount of n needs at least n+1 sprites.
        /// </summary>
        public Sprite[] amountSprites;
        public Sprite highPay201;
        public Sprite highPay202;

        public UnityEngine.UI.Image[] maskImages;
        public GameObject maskHolderObject;

        public SpriteRenderer respinAmount;
        public UnityArmatureComponent eagleObject;
        public GameObject wildObject;
        public GameObject respinObject;

        public GameObject trailParentObject;
        public GameObject trailEffect;

        public GameObject reelGlow;
        public GameObject reelDarkBlue;

        [SerializeField]
        private int reelNumber;
        [SerializeField]
        private bool isLocked;
        /// <summary>
        /// Awake replaces this with trailEffect's own starting position. Reset and AnimateTrailPos
        /// move the trail back to it.
        /// </summary>
        private Vector3 defaultTrailPos = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// DetermineDestination overwrites this for reelNumber 1–5. Any other number keeps this
        /// default, which has z 0 rather than -1.
        /// </summary>
        private Vector3 trailDestination = new Vector3(2.83f, -1.30f, 0f);

        private Room4900AudioManager audioManager;

        private void Awake()
        {
            audioManager = FindObjectOfType<Room4900AudioManager>();
            isLocked = false;
            // The destination is set before the trail's start position is stored. Every hide call
            // below runs with isActive false, so no sound plays during Awake.
            DetermineDestination();
            defaultTrailPos = trailEffect.transform.localPosition;
            ActiveReelDarkBlue(false);
            ActiveReelGlow(false);
            ActiveWildObject(false);
            ResetMaskImage();
            Reset();
            ActiveRespinAmountObject(false);
        }

        private void Start()
        {

        }

        private void DetermineDestination()
        {
            // x moves left by about 0.58 per reel, from 2.83 on reel 1 to 0.50 on reel 5, with y
            // -1.30 and z -1 for each.
            switch (reelNumber)
            {
                case 1:
                    trailDestination = new Vector3(2.83f, -1.30f, -1f);
                    break;
                case 2:
                    trailDestination = new Vector3(2.25f, -1.30f, -1f);
                    break;
                case 3:
                    trailDestination = new Vector3(1.67f, -1.30f, -1f);
                    break;
                case 4:
                    trailDestination = new Vector3(1.08f, -1.30f, -1f);
                    break;
                case 5:
                    trailDestination = new Vector3(0.50f, -1.30f, -1f);
                    break;
            }
        }

        private void AnimateReSpinAmount(int amount)
        {
            if (amount == 0)
            {
                respinAmount.sprite = amountSprites[amount];
                return;
            }else
            {
                respinAmount.sprite = amountSprites[amount];
            }
        }

        /// <summary>
        /// Every path ends by showing amountSprites[amount]. For example, 2 shows the third sprite,
        /// and an amount outside the array throws.
        /// </summary>
        public void SetRespinAmount(int amount)
        {
            if (amount == 0)
            {
                respinAmount.sprite = amountSprites[0];
            }

            switch (amount)
            {
                case 0:
                    AnimateReSpinAmount(amount);
                    break;
                case 1:
                    AnimateReSpinAmount(amount);
                    break;
                case 2:
                    AnimateReSpinAmount(amount);
                    break;
                case 3:
                    AnimateReSpinAmount(amount);
                    break;
                default:
                    respinAmount.sprite = amountSprites[amount];
                    Debug.Log("Amount: " + amount);
                    break;
            }
        }

        /// <summary>
        /// Timeline: at 0 s the glow lights and the reel locks; at 1 s the wild appears; at 3 s the
        /// eagle plays once with its sound; at 4 s the trail shows and moves for 1 s; at 5 s the
        /// count appears; at 6 s the trail and glow hide. isLocked is still true at the end.
        /// </summary>
        public IEnumerator AnimateTrailPos(int amount)
        {
            trailEffect.transform.localPosition = defaultTrailPos;
            ActiveReelGlow();
            isLocked = true;


            yield return new WaitForSeconds(1.0f);
            ActiveWildObject();

            yield return new WaitForSeconds(2.0f);
            if (eagleObject != null)
            {
                eagleObject.animation.Play("None");
                audioManager.PlayWildAnimateSfx();
                // The second argument plays "animtion0" once, after "None" resets the armature.
                eagleObject.animation.Play("animtion0", 1);
            }
            yield return new WaitForSeconds(1.0f);


            trailParentObject.SetActive(true);
            LeanTween.moveLocal(trailEffect, trailDestination, 1.0f);

            yield return new WaitForSeconds(1.0f);

            ActiveRespinAmountObject();
            SetRespinAmount(amount);

            yield return new WaitForSeconds(1.0f);

            trailParentObject.SetActive(false);
            ActiveReelGlow(false);
        }

        /// <summary>
        /// Shown and hidden by scale, 0.3 or zero, so the object stays active either way.
        /// </summary>
        public void ActiveRespinAmountObject(bool isActive = true)
        {
            if (isActive)
            {
                respinObject.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            }
            else
            {
                respinObject.transform.localScale = Vector3.zero;
            }
        }

        public void ActiveReelGlow(bool isActive = true)
        {
            if (isActive)
            {
                // The light-beam sound plays only when turning the glow on.
                audioManager.PlayLightBeamSfx();
            }

            reelGlow.SetActive(isActive);
        }

        public void ActiveReelDarkBlue(bool isActive = true)
        {
            reelDarkBlue.SetActive(isActive);
        }

        /// <summary>
        /// Hiding the wild is the one place that clears isLocked. The wild is also scaled to zero
        /// as well as deactivated.
        /// </summary>
        public void ActiveWildObject(bool isActive = true)
        {
            wildObject.SetActive(isActive);
            if (!isActive)
            {
                isLocked = false;
                wildObject.transform.localScale = Vector3.zero;
            }
            else
            {
                wildObject.transform.localScale = Vector3.one;
                eagleObject.animation.Play("None");
                audioManager.PlayWildAppearSfx();


            }
        }

        public bool isRaReelLock()
        {
            return isLocked;
        }

        #region Mask
        /// <summary>
        /// Rows map in reverse: row 0 uses maskImages[3] and row 3 uses maskImages[0]. symNum 201
        /// picks highPay201, and any other value picks highPay202. The holder stays hidden until
        /// StartMaskAnimation.
        /// </summary>
        public void SetMaskImage(int row, int symNum)
        {
            ResetMaskImage();
            if (symNum == 201)
            {
                maskImages[3 - row].overrideSprite = highPay201;
            }
            else
            {
                maskImages[3 - row].overrideSprite = highPay202;
            }

        }

        /// <summary>
        /// Runs about 3.2 s in all: glow, 0.5 s, holder shown with its "HighPaySym" state, 1.7 s,
        /// holder hidden, 1 s, glow off.
        /// </summary>
        public IEnumerator StartMaskAnimation()
        {
            ActiveReelGlow(true);
            yield return new WaitForSeconds(0.5f);
            maskHolderObject.SetActive(true);
            maskHolderObject.GetComponent<Animator>().Play("HighPaySym");
            yield return new WaitForSeconds(1.7f);
            ResetMaskImage();
            yield return new WaitForSeconds(1.0f);
            ActiveReelGlow(false);
        }

        public void ResetMaskImage()
        {
            maskHolderObject.SetActive(false);
        }

        #endregion
        public void Reset()
        {
            trailEffect.transform.localPosition = defaultTrailPos;
        }
    }
}
