/*
 * Drives one reel's large-symbol overlay: shows or hides it by scaling, plays a tk2d clip named
 * from a symbol code plus "-Large", and sets up multiplier badge sprites. While enabled it handles
 * three SlotMachineEvent events: reel status change, reel symbol assignment and random symbol
 * requests. isRandom splits behaviour. Random instances appear when their reel starts and pick
 * their own symbol. Non-random instances start hidden and appear only when a symbol is assigned to
 * their reelNum. The line manager calls DimSymbol and PlayMultiplierAnimation to pick out winning
 * reels.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    public class Room5300LargeSymbol : MonoBehaviour
    {
        /// <summary>
        /// Reel index this instance answers to; events carrying a different reel index are ignored
        /// by comparing against it.
        /// </summary>
        [SerializeField]
        private int reelNum;

        [SerializeField]
        private bool isRandom = false;

        /// <summary>
        /// Each multiplierBase array is read in step with baseSprite, so it needs at least
        /// baseSprite.Length entries. Each multiplier array needs five entries, in the order 2, 3,
        /// 5, 10, 100.
        /// </summary>
        [Header("Multiplier Sprite")]
        public Sprite[] multiplierBase403;
        public Sprite[] multiplier403;

        public Sprite[] multiplierBase404;
        public Sprite[] multiplier404;

        public Sprite[] multiplierBase405;
        public Sprite[] multiplier405;

        public SpriteRenderer[] baseSprite;
        public SpriteRenderer multiplierAmount;

        /// <summary>
        /// Captured in Awake so AssignMultiplier can restore the badges after they were hidden with
        /// a zero scale.
        /// </summary>
        private Vector3 defaultMultiplierBaseVector;
        private Vector3 defaultMultiplierVector;

        private Animator multiplierAnimator;

        /// <summary>
        /// Values RandomizeLargeSymbol picks from; their order matches the five-entry multiplier
        /// sprite arrays.
        /// </summary>
        int[] tempMultiArray = new int[5] { 2, 3, 5, 10, 100};
        // Use this for initialization
        void Awake()
        {
            // baseSprite[0] and multiplierAmount must be assigned before Awake runs, since their
            // scales are read here.
            defaultMultiplierBaseVector = baseSprite[0].transform.localScale;
            defaultMultiplierVector = multiplierAmount.transform.localScale;

            if(transform.Find("MultiplierObject").gameObject != null)
            {
                multiplierAnimator = transform.Find("MultiplierObject").GetComponent<Animator>();
            }

            // Only non-random instances are hidden here; random ones keep their current scale.
            DeactivateLargeSym();
        }

        protected void OnEnable()
        {
            SlotMachineEvent.OnReelStatusChange += IsSpinningNow;
            SlotMachineEvent.OnReelAssignSymbol += AssignReelSymbol;
            SlotMachineEvent.OnRandomSymbol += RandomizeLargeSymbol;
        }

        protected void OnDisable()
        {
            SlotMachineEvent.OnReelStatusChange -= IsSpinningNow;
            SlotMachineEvent.OnReelAssignSymbol -= AssignReelSymbol;
            SlotMachineEvent.OnRandomSymbol -= RandomizeLargeSymbol;
        }

        public void IsSpinningNow(bool starting, int reelIndex)
        {
            // ActiveLargeSym narrows this further to the instance whose reelNum equals reelIndex.
            if(starting && isRandom)
            {
                ActiveLargeSym(reelIndex);
            }
        }

        /// <summary>
        /// Uses the Animator taken from the MultiplierObject child in Awake; the state names must
        /// exist on that Animator.
        /// </summary>
        public void PlayMultiplierAnimation(bool isPlay = true)
        {
            if(isPlay)
            {
                multiplierAnimator.Play("MultiplierAnimate");
            }
            else
            {
                multiplierAnimator.Play("MultiplierIdle");
            }
        }

        public void DeactivateLargeSym()
        {
            if (!isRandom)
            {
                ShowLargeSym(false);
            }
        }

        void AssignReelSymbol(int reelNumber, int symbol, int reelMultiplier)
        {
            // For example, symbol 404 plays the clip "404-Large". A reelMultiplier of 1 then hides
            // the badges.
            if (!isRandom && reelNum == reelNumber)
            {
                ActiveLargeSym(reelNumber);
                GetComponent<tk2dSpriteAnimator>().Play(symbol + "-Large");

                AssignMultiplier(symbol, reelMultiplier);
            }
        }

        /// <summary>
        /// Reels 0 to 3 pick 403, 404 or 405, because Random.Range with int bounds excludes the
        /// upper bound. Reel 4 can also yield 2.
        /// </summary>
        void RandomizeLargeSymbol()
        {
            int symbol = 403;

            if (reelNum == 0)
            {
                symbol = Random.Range(403, 406); 
            }
            else if (reelNum == 1)
            {
                symbol = Random.Range(403, 406); 
            }
            else if (reelNum == 2)
            {
                symbol = Random.Range(403, 406);
            }
            else if (reelNum == 3)
            {
                symbol = Random.Range(403, 406);
            }
            else if (reelNum == 4)
            {
                // The range is 0 to 69, so 41 to 69 (29 of 70 outcomes) choose a symbol in 403 to
                // 405, and the rest give 2.
                int spawnChance = Random.Range(0, 70);
                symbol = spawnChance > 40 ? Random.Range(403, 406) : 2;

                // Only a non-random reel 4 instance is hidden here; non-random instances on other
                // reels keep their current scale.
                if (!isRandom)
                {
                    ShowLargeSym(false);
                }
            }

            // Non-random instances keep their clip until AssignReelSymbol sets one.
            if(isRandom) GetComponent<tk2dSpriteAnimator>().Play(symbol + "-Large");

            if (isRandom && reelNum == 4 && symbol != 2)
            {
                // The badges are first hidden with multiplier 1. Then, with the same 29-in-70
                // chance, one of the five values replaces that.
                int spawnChance2 = Random.Range(0, 70);

                AssignMultiplier(symbol, 1);

                if (spawnChance2 > 40)
                {
                    int multiplierValue = tempMultiArray[Random.Range(0, 5)];

                    AssignMultiplier(symbol, multiplierValue);
                }
            }
        }

        /// <summary>
        /// Multiplier 1 hides every badge by zero scale. For icon 403, 404 or 405 the badges get
        /// their default scale, the base sprites come from that icon's base array, and the number
        /// sprite is chosen by value. A value outside 2, 3, 5, 10 or 100 restores the scale but
        /// leaves the previous number sprite. Any other icon with a multiplier above 1 changes
        /// nothing.
        /// </summary>
        void AssignMultiplier(int icon, int multiplier)
        {
            if (baseSprite[0] == null) return;

            if (multiplier == 1)
            {
                //hide multiplier
                for (int i = 0; i < baseSprite.Length; i++)
                {
                    baseSprite[i].transform.localScale = Vector3.zero;
                }

                multiplierAmount.transform.localScale = Vector3.zero;
            }
            else if (icon == 403)
            {
                for (int i = 0; i < baseSprite.Length; i++)
                {
                    baseSprite[i].transform.localScale = defaultMultiplierBaseVector;
                    baseSprite[i].sprite = multiplierBase403[i];
                }
                multiplierAmount.transform.localScale = defaultMultiplierVector;

                switch (multiplier)
                {
                    case 2:
                        multiplierAmount.sprite = multiplier403[0];
                        break;
                    case 3:
                        multiplierAmount.sprite = multiplier403[1];
                        break;
                    case 5:
                        multiplierAmount.sprite = multiplier403[2];
                        break;
                    case 10:
                        multiplierAmount.sprite = multiplier403[3];
                        break;
                    case 100:
                        multiplierAmount.sprite = multiplier403[4];
                        break;
                }
            }
            else if (icon == 404)
            {
                for (int i = 0; i < baseSprite.Length; i++)
                {
                    baseSprite[i].transform.localScale = defaultMultiplierBaseVector;
                    baseSprite[i].sprite = multiplierBase404[i];
                }
                multiplierAmount.transform.localScale = defaultMultiplierVector;

                switch (multiplier)
                {
                    case 2:
                        multiplierAmount.sprite = multiplier404[0];
                        break;
                    case 3:
                        multiplierAmount.sprite = multiplier404[1];
                        break;
                    case 5:
                        multiplierAmount.sprite = multiplier404[2];
                        break;
                    case 10:
                        multiplierAmount.sprite = multiplier404[3];
                        break;
                    case 100:
                        multiplierAmount.sprite = multiplier404[4];
                        break;
                }
            }
            else if (icon == 405)
            {
                for (int i = 0; i < baseSprite.Length; i++)
                {
                    baseSprite[i].transform.localScale = defaultMultiplierBaseVector;
                    baseSprite[i].sprite = multiplierBase405[i];
                }
                multiplierAmount.transform.localScale = defaultMultiplierVector;

                switch (multiplier)
                {
                    case 2:
                        multiplierAmount.sprite = multiplier405[0];
                        break;
                    case 3:
                        multiplierAmount.sprite = multiplier405[1];
                        break;
                    case 5:
                        multiplierAmount.sprite = multiplier405[2];
                        break;
                    case 10:
                        multiplierAmount.sprite = multiplier405[3];
                        break;
                    case 100:
                        multiplierAmount.sprite = multiplier405[4];
                        break;
                }
            }
        }

        /// <summary>
        /// Tints the badge renderers and this object's tk2dSprite either half grey or white. This
        /// lets winning reels stand out against dimmed ones.
        /// </summary>
        public void DimSymbol(bool isDim = true)
        {
            Color dimColor = new Color(0.5f, 0.5f, 0.5f);
            Color whiteColor = new Color(1f, 1f, 1f);

            if (isDim)
            {
                for (int i = 0; i < baseSprite.Length; i++)
                {
                    baseSprite[i].color = dimColor;
                }
                multiplierAmount.color = dimColor;
                GetComponent<tk2dSprite>().color = dimColor;

            }
            else
            {
                for (int i = 0; i < baseSprite.Length; i++)
                {
                    baseSprite[i].color = whiteColor;
                }
                multiplierAmount.color = whiteColor;
                GetComponent<tk2dSprite>().color = whiteColor;
            }
        }

        void ActiveLargeSym(int index)
        {
            if (reelNum == index)
            {
                ShowLargeSym(true);
            }
        }

        /// <summary>
        /// Visibility is changed by scale rather than SetActive, so OnDisable does not run and the
        /// event subscriptions stay in place.
        /// </summary>
        void ShowLargeSym(bool isShow = true)
        {
            this.gameObject.transform.localScale = isShow == true ? Vector3.one : Vector3.zero;
        }
    }
}
