/*
 * Drives the fight that produces jackpot reveals. Enemies enter, become clickable, and on click
 * BruceLeeGO attacks. After the hit the enemy dies, OnEnemyDie reports its index to the pop-out,
 * and the same enemy enters again. Awake connects the pop-out's OnEnemyDied to the static
 * OnEnemyDie and subscribes Reset to OnReset. Every pop-out reset therefore disables all enemies
 * and starts a fresh entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ValbeTia.SlotMachine.UnityUI.Audio;
using ValbeTia.SlotMachine.UnityUI.PopOut;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class Room4400_JackpotSelectionManager : MonoBehaviour
    {
        public GameObject BruceLeeGO;
        public Room4400_JackpotPopOut PopOutReference;
        public SlotMachineAudioController AudioController;

        /// <summary>
        /// Entry objects and selection handlers are paired by index: entry i makes handler i
        /// clickable.
        /// </summary>
        public GameObject[] EntryBadPeople = new GameObject[2];
        public Room4400_JackpotSelectionHandler[] AllSelectionHandler = new Room4400_JackpotSelectionHandler[2];

        public static System.Action<int> OnEnemyDie;

        private void Awake()
        {
            if (PopOutReference == null)
                PopOutReference = FindObjectOfType<Room4400_JackpotPopOut>();

            if (AudioController == null)
                AudioController = FindObjectOfType<SlotMachineAudioController>();

            // Passed by ref so the pop-out's OnEnemyDied ends up in this static delegate.
            PopOutReference.RegisterOnEnemyDiedCallback( ref OnEnemyDie );
            Room4400_JackpotPopOut.OnReset += Reset;
        }

        private void OnDestroy()
        {
            // Clears every subscriber of the static delegate, not only this object's.
            OnEnemyDie = null;
            Room4400_JackpotPopOut.OnReset -= Reset;
        }

        // < 0 will spawn all
        public void BadGuyEntry( int Index = -1)
        {
            if (Index < 0)
            {
                for (int i = 0; i < EntryBadPeople.Length; ++i)
                {
                    EntryBadPeople[i].SetActive(true);
                    EntryBadPeople[i].GetComponent<Animator>().Play("Enter");
                    StartCoroutine( OnBadGuyEnterScene( EntryBadPeople[i], i));
                }
            }
            else
            {
                GameObject BadGuyGO = EntryBadPeople[Index];
                BadGuyGO.SetActive(true);
                BadGuyGO.GetComponent<Animator>().Play("Enter");
                StartCoroutine(OnBadGuyEnterScene(BadGuyGO, Index));
            }
        }

        private IEnumerator OnBadGuyEnterScene(GameObject GO, int Index)
        {
            // The entry object is hidden after one second, and only then does the matching
            // clickable appear.
            yield return new WaitForSeconds(1.0f);

            GO.SetActive(false);
            AllSelectionHandler[Index].EnableClickable(true);
            AllSelectionHandler[Index].bInteactable = true;
        }

        public void RegisterOnClickedForEnemy( ref System.Action<GameObject, int> HandlerDelegate)
        {
            HandlerDelegate += OnClickedButtonCallbacks;
        }

        private void OnClickedButtonCallbacks( GameObject ClickableGO, int Index = -1)
        {
            // Avoid OOB
            if (Index < 0 
                || !AllSelectionHandler[Index].bInteactable 
                || !PopOutReference.CanInteract()) 

            {
                return;
            }

            // Avoid Spamming
            AllSelectionHandler[Index].bInteactable = false;

            // The flag was cleared above, so this enemy ignores further clicks until BadGuyEntry
            // brings it back.
            StartCoroutine(EnemyAnimationSequence(ClickableGO, Index));
        }

        public void Reset()
        {
            foreach (var Handler in AllSelectionHandler)
            {
                Handler.EnableClickable(false);
                Handler.bInteactable = false;
                Handler.Clickable.GetComponent<Animator>().Play("Idle");
            }
            BadGuyEntry();
        }

        private IEnumerator EnemyAnimationSequence(GameObject clickable, int index)
        {
            // The integer range 0 to 3 excludes 3, so one of three attacks is picked.
            int ActionIndex = Random.Range(0, 3);
            switch (index)
            {
                case 0:
                    // The sign of the x scale turns BruceLeeGO toward enemy 0 (negative) or enemy
                    // 1 (positive).
                    BruceLeeGO.transform.localScale = new Vector3(-100, 100, 1);
                    break;
                case 1:
                    BruceLeeGO.transform.localScale = new Vector3(100, 100, 1);
                    break;
                default:
                    break;
            }
            switch (ActionIndex)
            {
                case 0:
                    AudioController.PlayAudio("BackgroundEvent/BruceLeePunch");
                    SetBruceState("punch");
                    break;
                case 1:
                    AudioController.PlayAudio("BackgroundEvent/BruceLeeKick");
                    SetBruceState("kick");
                    break;
                case 2:
                    AudioController.PlayAudio("BackgroundEvent/BruceLeeUpPunch");
                    SetBruceState("up_punch");
                    break;
                default:
                    break;
            }

            clickable.GetComponent<Animator>().Play("Hit");
            yield return new WaitForSeconds(1.0f);
            SetBruceState("idle");

            clickable.GetComponent<Animator>().Play("Die");


            // Advances the pop-out's reveal after the death animation has started.
            OnEnemyDie(index);
            yield return new WaitForSeconds(1.0f);

            clickable.SetActive(false);
            clickable.GetComponent<Animator>().Play("Idle");

            // The same enemy re-enters even after the last reveal; its clicks are then turned away
            // by CanInteract.
            BadGuyEntry(index);
        }

        protected void SetBruceState(string state)
        {
            // Without the DragonBones armature component, no state change is played.
            if (BruceLeeGO.GetComponent<DragonBones.UnityArmatureComponent>() != null)
            {
                BruceLeeGO.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play(state, -1);
            }
        }
    }
}
