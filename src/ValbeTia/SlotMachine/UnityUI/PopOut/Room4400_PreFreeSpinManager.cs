/*
 * Runs the pre-free-spin minigame in which one armature character attacks another while an
 * on-screen counter climbs to the awarded free-spin total. Init first calls Reset, then builds a
 * queue of attack codes. OnButtonClicked plays that queue once through the ExecuteAttackSequence
 * coroutine, and each hit starts BossHurt coroutines that raise the shared counter. Once the queue
 * is empty, the boss is hidden, the run animation plays, the counter is set to the full total and
 * OnCompleted is invoked one second later. Reset must run before a second playback, because only
 * Reset clears the click guard.
 */
using ValbeTia.SlotMachine.UnityUI.Audio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DragonBones;
using System;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    [RequireComponent(typeof(Room4400_PreFreeSpinPopOut))]
    public class Room4400_PreFreeSpinManager : MonoBehaviour
    {
        public GameObject BruceLee;
        public GameObject Boss;
        public SlotMachineAudioController AudioController;
        public Text TXT_CurrentFreeSpinAmount;
        public Action OnCompleted;

        [Header("Fake Defines")]
        public string BRUCELEE_IDLE = "idle";
        public string BRUCELEE_RUNNING = "running";
        public string BRUCELEE_PUNCH = "punch";
        public string BRUCELEE_KICK = "kick";
        public string BRUCELEE_UP_PUNCH = "up_punch";
        public string BRUCELEE_MULTI_PUNCH = "multi_punch";

        public string BOSS_HURT = "hurt";
        public string BOSS_IDLE = "idle";

        /// <summary>
        /// -1 between Reset and Init. Init sets it to the free-spin total, which BossHurt uses as
        /// the upper bound of the counter.
        /// </summary>
        private int m_AmountOfFreeSpin = -1;
        private int m_CurrentFreeSpinAmount;
        /// <summary>
        /// Set by OnButtonClicked so the sequence plays only once; only Reset clears it.
        /// </summary>
        private bool bAttackSequencePlayer;

        /// <summary>
        /// Attack codes consumed in order by ExecuteAttackSequence: 0 punch, 1 kick, 2 up punch, 3
        /// multi punch.
        /// </summary>
        private Queue<int> m_AttackSequence = new Queue<int>();

        private void Awake()
        {
            if(AudioController == null)
            {
                AudioController = FindObjectOfType<SlotMachineAudioController>();
            }
        }
        /// <summary>
        /// The queue has two fewer entries than the total, and whenever it is non-empty it holds
        /// exactly one multi punch, which hurts the boss three times. The hits therefore add up to
        /// the total: 10 free spins give 8 attacks, 7 single hits plus 3 from the multi punch. With
        /// a total of 2 or less the queue stays empty.
        /// </summary>
        public void Init(int AmountOfFreeSpin)
        {
            Reset();

            m_AmountOfFreeSpin = AmountOfFreeSpin;

            // The multi punch hurts the boss 2 more times than a normal attack
            int MultiPunchExtraHits = 2;

            // Number of Time the attack sequence is actually run
            int AttackSequenceCount = m_AmountOfFreeSpin - MultiPunchExtraHits;
            // Index Where The MultiPunch will Be Positioned At.
            int INDEX_OF_MULTI_PUNCH = (int)(UnityEngine.Random.value * 1000000000) % Mathf.Max(1, AttackSequenceCount / 2);

            for (int i = 0; i < AttackSequenceCount; i++)
            {
                // Every other slot gets a random single attack code from 0 to 2.
                int Attack = i == INDEX_OF_MULTI_PUNCH ? 3 : (int)(UnityEngine.Random.value * 1000000000) % 3;

                m_AttackSequence.Enqueue(Attack);
            }
        }

        /// <summary>
        /// Restores the boss scale of 125, because ExecuteAttackSequence shrinks the boss to zero.
        /// Also puts both characters back to idle and the counter back to 0. Needs BruceLee, Boss
        /// and TXT_CurrentFreeSpinAmount assigned.
        /// </summary>
        public void Reset()
        {
            m_AmountOfFreeSpin = -1;
            bAttackSequencePlayer = false;
            m_CurrentFreeSpinAmount = 0;
            TXT_CurrentFreeSpinAmount.text = m_CurrentFreeSpinAmount.ToString();
            m_AttackSequence.Clear();
            Boss.transform.localScale = Vector3.one * 125;
            BossState(ref BOSS_IDLE);
            BruceleeState(ref BRUCELEE_IDLE);
            BruceLee.GetComponent<Animator>().Play("Idle");
        }

        public void OnButtonClicked()
        {
            if(bAttackSequencePlayer)
            {
                return; 
            }

            StartCoroutine(ExecuteAttackSequence());
            bAttackSequencePlayer = true;
        }

        /// <summary>
        /// Waits 1.0 s after a single attack and 1.5 s after the multi punch. These waits cover
        /// BossHurt (0.6 s) and BossGetSpecialAttacked (1.2 s until the last idle).
        /// </summary>
        public IEnumerator ExecuteAttackSequence()
        {
           
            while(m_AttackSequence != null &&  m_AttackSequence.Count > 0)
            {
                int Attack = m_AttackSequence.Dequeue();

                BruceLeeAttackingBoss(Attack);

                yield return new WaitForSeconds( Attack == 3 ? 1.5f : 1.0f);
            }
            BruceleeState(ref BRUCELEE_IDLE);
            Boss.transform.localScale = Vector3.zero;

            yield return new WaitForSeconds(1.0f);
            BruceLeeExitTheStage();
        }

        void BruceLeeExitTheStage()
        { 
            BruceleeState(ref BRUCELEE_RUNNING);
            BruceLee.GetComponent<Animator>().Play("Run");
            // Forces the counter to the full total even when no hits ran, e.g. after an Init with
            // two or fewer free spins.
            m_CurrentFreeSpinAmount = m_AmountOfFreeSpin;
            TXT_CurrentFreeSpinAmount.text = m_CurrentFreeSpinAmount.ToString();
            // Invoked by method name, so renaming OnGameCompleted breaks the call without a
            // compile error.
            Invoke("OnGameCompleted", 1.0f);
        }

        void OnGameCompleted()
        {
            if(OnCompleted != null)
            {
                OnCompleted();
            }
        }

        void BruceLeeAttackingBoss(int Attack)
        {
            AudioController.StopAudio("BackgroundEvent");
            switch (Attack)
            {
                case 0:
                    {
                        AudioController.PlayAudio("BackgroundEvent/BruceLeePunch");
                        BruceleeState(ref BRUCELEE_PUNCH);
                        StartCoroutine(BossHurt());
                        break;
                    }
                case 1:
                    {
                        AudioController.PlayAudio("BackgroundEvent/BruceLeeKick");
                        BruceleeState(ref BRUCELEE_KICK);
                        StartCoroutine(BossHurt());
                        break;
                    }
                case 2:
                    {
                        AudioController.PlayAudio("BackgroundEvent/BruceLeeUpPunch");
                        BruceleeState(ref BRUCELEE_UP_PUNCH);
                        StartCoroutine(BossHurt());
                        break;
                    }
                case 3:
                    {
                        AudioController.PlayAudio("BackgroundEvent/BruceLeeCombo");
                        BruceleeState(ref BRUCELEE_MULTI_PUNCH);
                        StartCoroutine(BossGetSpecialAttacked());
                        break;
                    }
                default:
                    {
                        Debug.LogError("Attack Sequence Not suppose to go out of Range");
                        break;
                    }
            }
        }

        /// <summary>
        /// The counter rises at once, clamped to m_AmountOfFreeSpin by Mathf.Min. The hurt
        /// animation starts after 0.3 s and idle returns after 0.6 s.
        /// </summary>
        IEnumerator BossHurt()
        {
            m_CurrentFreeSpinAmount = Mathf.Min(m_CurrentFreeSpinAmount + 1, m_AmountOfFreeSpin);
            TXT_CurrentFreeSpinAmount.text = m_CurrentFreeSpinAmount.ToString();
            yield return new WaitForSeconds(0.3f);
            BossState(ref BOSS_HURT);
            yield return new WaitForSeconds(0.3f);
            BossState(ref BOSS_IDLE);
        }

        /// <summary>
        /// Three overlapping BossHurt runs started 0.3 s apart add 3 to the counter.
        /// </summary>
        IEnumerator BossGetSpecialAttacked()
        {
            StartCoroutine(BossHurt());
            yield return new WaitForSeconds(0.3f);
            StartCoroutine(BossHurt());
            yield return new WaitForSeconds(0.3f);
            StartCoroutine(BossHurt());
        }

        #region Changing State
        /// <summary>
        /// A null name falls back to the idle animation; -1 is passed as the play-times argument.
        /// </summary>
        public void BruceleeState(ref string NewState)
        {
            BruceLee.GetComponent<UnityArmatureComponent>().animation.Play(NewState == null ? BRUCELEE_IDLE : NewState, -1);
        }

        public void BossState(ref string NewState)
        {
            Boss.GetComponent<UnityArmatureComponent>().animation.Play(NewState == null ? BOSS_IDLE : NewState, -1);
        }
        #endregion
    }
}
