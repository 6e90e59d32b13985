/*
 * Runs the bonus battle between WuKong and one enemy chosen by bonus type.
 * InitializeBattleCharacter resets the stage, shows the versus screen, switches to battle music
 * and schedules the enemy's first attack. From then on the fighters drive the exchange by calling
 * OnAttackHit, OnAttackOver and OnBattleOver, and the stored end callback fires 3 s after the
 * battle ends. The IEnumerator helpers form a separate timed route that plays Animator states
 * directly and ends with StopRoulette calling the given callback. ExitBattleScene hides the battle
 * panel and brings back the default music.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class MonkeyKingBattleViewManager : MonoBehaviour
    {
        [Header("Sprite Setup")]
        public Sprite[] battleBGSprites;
        public Sprite[] vsOpponentSprites;

        [Space(10)]
        public GameObject battleBG;
        public GameObject battlePanel;
        public GameObject versusPanel;
        public GameObject versusOpponent;

        Animator wuKongAnimator;
        /// <summary>
        /// Seconds that OpponentSkill waits before its callback. AssignBattleCharacter sets it per
        /// enemy, and Reset sets it back to zero.
        /// </summary>
        float opponentSkillTime = 0f;

        [Header("Character Animator")]
        public GameObject wuKong;
        public GameObject dragonKing;
        public GameObject erLangShen;
        public GameObject princess;
        public GameObject spider;

        MonkeyKingAudioManager audioManager;

        [Header("Battle Characters")]
        [SerializeField] BattleCharacterWuKong bcWuKong;
        [SerializeField] BattleCharacterSpiderDemon bcSpiderDemon;
        [SerializeField] public BattleCharacterErLangShen bcErLangShen;
        [SerializeField] BattleCharacterPrincess bcPrincess;
        [SerializeField] BattleCharacterDragonKing bcDragonKing;

        /// <summary>
        /// heroCharacter is always bcWuKong once a battle is set up. enemyCharacter keeps its
        /// previous value when the bonus type matches no case.
        /// </summary>
        BattleCharacter enemyCharacter;
        BattleCharacter heroCharacter;

        public BattleCharacter EnemyCharacter
        {
            get
            {
                return enemyCharacter;
            }
        }

        [SerializeField] GameObject bonusController;

        // call back action to spin story board
        Action onBattleEndAction;

        void Awake()
        {
            audioManager = FindObjectOfType<MonkeyKingAudioManager>();
            wuKongAnimator = wuKong.GetComponent<Animator>();
        }

        /// <summary>
        /// winFight 1 makes WuKong win, and any other value makes him lose. Timeline from the call:
        /// versus screen at 0 s, battle panel at 1.5 s, enemy's first Attack at 2.5 s. The returned
        /// 10 s is a fixed figure, not computed from these delays or from the animations.
        /// </summary>
        public float InitializeBattleCharacter(int bonusType, int winFight, Action onStopAction)
        {
            Debug.Log("<color=red>Battle</color>initialize battle with bonusType:" + bonusType);

            // assgin battle character with bonus type response
            float battleTime = 10f;
            var isWuKongWin = winFight == 1 ? true : false;
            AssignBattleCharacter((BonusType)bonusType, isWuKongWin);

            onBattleEndAction = onStopAction;

            StartCoroutine(ActiveVersusPanel(true));
            LeanTween.delayedCall(gameObject, 2.5f, () =>
            {
                Debug.Log("Let's fight!");
                enemyCharacter.Attack();
            });
            audioManager.EnterBattle();
            // hide bonus control panel
            bonusController.GetComponent<CanvasGroup>().alpha = 0;
            return battleTime;
        }

        /// <summary>
        /// The attacker is compared by reference, and whichever fighter is not the attacker plays
        /// Hurt.
        /// </summary>
        public void OnAttackHit(BattleCharacter attackingCharacter)
        {
            if (heroCharacter != attackingCharacter) // i am a enemy?
            {
                heroCharacter.Hurt();
            }
            else
            {
                enemyCharacter.Hurt();
            }
        }

        /// <summary>
        /// Trace with winFight 1: the enemy attacks and finishes, the hero's isGoingToWin is true,
        /// so the hero attacks. When that attack finishes, this method runs again with the hero as
        /// attacker, so the enemy plays Lose and the hero plays Win. With any other winFight, the
        /// hero is defeated after the enemy's first attack finishes.
        /// </summary>
        public void OnAttackOver(BattleCharacter attackingCharacter)
        {
            Debug.Log(attackingCharacter.name + " attack done");
            Debug.Log("is hero the attacking character?" + (heroCharacter != attackingCharacter));

            if (heroCharacter != attackingCharacter)
            {
                Debug.Log("hero, let's do something");
                if (heroCharacter.isGoingToWin)
                {
                    heroCharacter.Attack();
                    Debug.Log("hero, fight back!");
                }
                else
                {
                    heroCharacter.Defeated();
                }

            }
            else
            {
                enemyCharacter.Defeated();
                heroCharacter.WinningCry();
            }
        }

        /// <summary>
        /// Receives the defeated fighter and makes the other fighter cry victory. After 3 s it
        /// invokes the callback stored by InitializeBattleCharacter, which must be non-null by
        /// then.
        /// </summary>
        public void OnBattleOver(BattleCharacter defeatedCharacter)
        {
            if (heroCharacter != defeatedCharacter)
            {
                heroCharacter.WinningCry();
            }
            else
            {
                enemyCharacter.WinningCry();
            }
            Debug.Log("<color=red>Game over</color> here..");
            LeanTween.delayedCall(gameObject, 3f, () =>
            {
                // call back to spin start
                onBattleEndAction();
            });
        }

        /// <summary>
        /// Reset runs first, so only WuKong and the chosen enemy end up active. Both sprite arrays
        /// are indexed 0 spider, 1 Er Lang Shen, 2 dragon, 3 princess, so each needs four entries.
        /// The spider and the princess get a 2.1 s skill time, the other two 1.5 s.
        /// </summary>
        void AssignBattleCharacter(BonusType bonusType, bool isWuKongWin)
        {
            Reset();
            heroCharacter = bcWuKong;
            heroCharacter.isGoingToWin = isWuKongWin;
            wuKong.SetActive(true);
            switch (bonusType)
            {
                case BonusType.SpiderDemon_SpecialBonus101:
                    enemyCharacter = bcSpiderDemon;
                    opponentSkillTime = 2.1f;
                    battleBG.GetComponent<Image>().sprite = battleBGSprites[0];
                    versusOpponent.GetComponent<Image>().sprite = vsOpponentSprites[0];
                    spider.SetActive(true);
                    enemyCharacter = bcSpiderDemon;
                    break;
                case BonusType.ErLangShen_CharacterRoyalPick102:
                    opponentSkillTime = 1.5f;
                    battleBG.GetComponent<Image>().sprite = battleBGSprites[1];
                    versusOpponent.GetComponent<Image>().sprite = vsOpponentSprites[1];
                    erLangShen.SetActive(true);
                    enemyCharacter = bcErLangShen;
                    break;
                case BonusType.DragonKing_SuperBigFour103:
                    opponentSkillTime = 1.5f;
                    battleBG.GetComponent<Image>().sprite = battleBGSprites[2];
                    versusOpponent.GetComponent<Image>().sprite = vsOpponentSprites[2];
                    dragonKing.SetActive(true);
                    enemyCharacter = bcDragonKing;
                    break;
                case BonusType.PrinceIronFan_LuckyVenture_104:
                    opponentSkillTime = 2.1f;
                    battleBG.GetComponent<Image>().sprite = battleBGSprites[3];
                    versusOpponent.GetComponent<Image>().sprite = vsOpponentSprites[3];
                    princess.SetActive(true);
                    enemyCharacter = bcPrincess;
                    break;
                default:
                    Debug.LogWarning("Bonus type: " + bonusType + " \nBattle bonus character not found!");
                    break;
            }
        }

        /// <summary>
        /// Plays the enemy's skill and WuKong's hurt at the same moment, then calls
        /// actionOnComplete after opponentSkillTime. It must therefore run after
        /// AssignBattleCharacter has set that time.
        /// </summary>
        void OpponentSkill(Animator opponentChar, Action actionOnComplete)
        {

            opponentChar.Play("Skill");
            wuKongAnimator.Play("Hurt");
            LeanTween.delayedCall(gameObject, opponentSkillTime, actionOnComplete);

        }


        /// <summary>
        /// Only the alpha changes; the CanvasGroup's interactivity and raycast blocking are left as
        /// they are.
        /// </summary>
        public void ActiveBattlePanel(bool isActive)
        {
            if (isActive)
            {
                battlePanel.GetComponent<CanvasGroup>().alpha = 1;
            }
            else
            {
                battlePanel.GetComponent<CanvasGroup>().alpha = 0;
            }
        }

        /// <summary>
        /// Run as a coroutine. With true, it plays the versus sound, shows the versus panel for 1.5
        /// s, then shows the battle panel and hides the versus panel. With false, it only hides the
        /// versus panel.
        /// </summary>
        public IEnumerator ActiveVersusPanel(bool isActive)
        {
            if (isActive)
            {
                audioManager.PlaySfx(audioManager.clip.vsScreenSfx);
                versusPanel.GetComponent<CanvasGroup>().alpha = 1;
                yield return new WaitForSeconds(1.5f);
                ActiveBattlePanel(true);
                versusPanel.GetComponent<CanvasGroup>().alpha = 0;
            }
            else
            {
                versusPanel.GetComponent<CanvasGroup>().alpha = 0;
            }
        }

        /// <summary>
        /// End of the win route. Starting from WuKongSkill(w), the opponent is hurt at w + 0.1 s,
        /// loses at w + 2.6 s, WuKong wins at w + 3.6 s, and the callback runs at w + 6.6 s.
        /// </summary>
        public IEnumerator WuKongCloneSkillActive(float waitTime, Animator opponent, Action onStopAction)
        {
            yield return new WaitForSeconds(waitTime);
            opponent.Play("Hurt");
            yield return new WaitForSeconds(2.5f);
            opponent.Play("Lose");
            StartCoroutine(WuKongWin(1f, onStopAction));
        }

        public IEnumerator WuKongSkill(float waitTime, Animator opponent, Action onStopAction)
        {
            yield return new WaitForSeconds(waitTime);
            wuKongAnimator.Play("Skill");
            StartCoroutine(WuKongCloneSkillActive(0.1f, opponent, onStopAction));
        }

        public IEnumerator WuKongHurt(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            wuKongAnimator.Play("Hurt");
        }

        /// <summary>
        /// Lose route: after waitTime the opponent plays Win and WuKong plays Lose, and the
        /// callback follows 3 s later.
        /// </summary>
        public IEnumerator WuKongLose(float waitTime, Animator opponent, Action onStopActon)
        {
            yield return new WaitForSeconds(waitTime);
            opponent.Play("Win");
            wuKongAnimator.Play("Lose");
            StartCoroutine(StopRoulette(3f, false, onStopActon));
        }

        public IEnumerator WuKongWin(float waitTime, Action onStopActon)
        {
            yield return new WaitForSeconds(waitTime);
            wuKongAnimator.Play("Win");
            StartCoroutine(StopRoulette(3f, true, onStopActon));
        }

        /// <summary>
        /// isWin does not change this step; it only waits and then invokes the callback.
        /// </summary>
        public IEnumerator StopRoulette(float waitTime, bool isWin, Action onStopAction)
        {
            yield return new WaitForSeconds(waitTime);
            onStopAction();
        }

        /// <summary>
        /// The default music restarts only in Continuous mode, with a newly chosen random track.
        /// </summary>
        public void ExitBattleScene()
        {
            ActiveBattlePanel(false);
            audioManager.EnterDefault();
        }

        /// <summary>
        /// Unity also treats this name as an editor message, so it runs when the component is reset
        /// in the Inspector. AssignBattleCharacter relies on it to hide every fighter before
        /// showing the chosen pair.
        /// </summary>
        void Reset()
        {
            // hide battle and versus panel
            battlePanel.GetComponent<CanvasGroup>().alpha = 0;
            versusPanel.GetComponent<CanvasGroup>().alpha = 0;

            // reset to in-idle state
            opponentSkillTime = 0;
            wuKong.GetComponent<Animator>().Play("Idle");
            spider.GetComponent<Animator>().Play("Idle");
            erLangShen.GetComponent<Animator>().Play("Idle");
            dragonKing.GetComponent<Animator>().Play("Idle");
            princess.GetComponent<Animator>().Play("Idle");

            // hide character
            wuKong.SetActive(false);
            spider.SetActive(false);
            erLangShen.SetActive(false);
            dragonKing.SetActive(false);
            princess.SetActive(false);
        }
    }
}
