/*
 * Runs a game pop-out and then a result pop-out in sequence inside one panel. Setup gives both
 * children no-op message handlers and completion callbacks. Revealing this panel activates the
 * game; when the game completes, the result is shown after resultTriggerDelay seconds, and when
 * the result completes, this panel hides. On completion both children are switched off, and both
 * receive the same randomer.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class JackpotGameWithResultPanel : PopOutPanel
    {
        [SerializeField]
        private PopOutBase gamePopOut;

        [SerializeField]
        private PopOutBase resultPopOut;

        [SerializeField]
        private float resultTriggerDelay;

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);

            gamePopOut.Setup(Param => { }, () => { }, parameters);
            gamePopOut.RegisterCompletedCallback(OnGamePopOutCompleted);
            resultPopOut.Setup(Param => { }, () => { }, parameters);
            resultPopOut.RegisterCompletedCallback(OnResultPopoutCompleted);
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            // Only the game object is switched on here; the result object is left as it is until
            // TriggerResult activates it.
            gamePopOut.gameObject.SetActive(true);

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
            // The game starts on reveal rather than in ExecuteActive.
            gamePopOut.Active();
        }

        protected override void ExecuteCompleted()
        {
            base.ExecuteCompleted();

            gamePopOut.gameObject.SetActive(false);
            resultPopOut.gameObject.SetActive(false);
        }

        protected override void OnRandomerSetted(System.Random randomer)
        {
            base.OnRandomerSetted(randomer);

            // Both children share one Random instance, so their draws come from a single sequence.
            gamePopOut.SetRandomer(randomer);
            resultPopOut.SetRandomer(randomer);
        }

        private void OnGamePopOutCompleted()
        {
            StartCoroutine(TriggerResult());
        }

        IEnumerator TriggerResult()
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
