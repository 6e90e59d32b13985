/*
 * Wraps a bonus-game pop-out and a result pop-out in one panel and plays them in turn. Both
 * children are set up with empty callbacks and receive this panel's parameters and random
 * generator. Revealing the panel starts the game. When the game completes, the result is activated
 * after resultTriggerDelay, and when the result completes the panel hides. Completing the panel
 * deactivates both children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using Random = System.Random;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class BonusGameWithResultPanel : PopOutPanel
    {
        [SerializeField] PopOutBase gamePopOut;
        [SerializeField] PopOutBase resultPopOut;
    
        [SerializeField] float resultTriggerDelay;

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);

            gamePopOut.Setup(Param => { }, () => { }, parameters);
            // Completion is handled through RegisterCompletedCallback, because the callbacks
            // passed to Setup are empty.
            gamePopOut.RegisterCompletedCallback(OnGamePopOutCompleted);

            resultPopOut.Setup(Param => { }, () => { }, parameters);
            resultPopOut.RegisterCompletedCallback(OnResultPopoutCompleted);
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            gamePopOut.gameObject.SetActive(true);

            // Both children are prepared here, but only the game object is switched on; the result
            // object is activated later by TriggerResult.
            gamePopOut.PreActiveSetup(parameters);
            resultPopOut.PreActiveSetup(parameters);
        }

        protected override void ExecutePreActive()
        {
            base.ExecutePreActive();
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();
        }

        protected override void DoReveal()
        {
            base.DoReveal();

            gamePopOut.Active();
        }

        protected override void ExecuteCompleted()
        {
            base.ExecuteCompleted();

            gamePopOut.gameObject.SetActive(false);
            resultPopOut.gameObject.SetActive(false);
        }

        protected override void OnRandomerSetted(Random randomer)
        {
            base.OnRandomerSetted(randomer);

            // Hands the same generator to both children.
            gamePopOut.SetRandomer(randomer);
            resultPopOut.SetRandomer(randomer);
        }

        private void OnGamePopOutCompleted()
        {
            StartCoroutine(TriggerResult());
            // FireBlankCustomFunction runs immediately, while the result waits out its delay.
            FireBlankCustomFunction();
        }

        private IEnumerator TriggerResult()
        {
            yield return new WaitForSeconds(resultTriggerDelay);

            resultPopOut.gameObject.SetActive(true);
            resultPopOut.Active();
        }

        private void OnResultPopoutCompleted()
        {
            Hide();
        }
    }
}
