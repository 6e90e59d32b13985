using System.Collections;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

#if true // UNITY
using UnityEngine;
using UnityEngine.UI;
#endif

namespace ValbeTia.SlotMachine.Game
{
    public class Room1200FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        [Header("Customization")]
        public GameObject particleEffect;


        #region Implentation of FlipGame

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(1, 0, -1);

        } // end function: SetSelectionChildrenIndex

        protected override void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(true);
            CommonFunction.TweenAlpha(clickable.GetComponent<Image>(), 1, 0, 1f, 0);

        } // end function: ClickableRespond

        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);

            GameObject particleEffectGO = Instantiate(particleEffect);
            particleEffectGO.transform.parent = collectable.transform;
            particleEffectGO.transform.localPosition = Vector3.zero;
            particleEffectGO.transform.localScale = Vector3.one;

            Destroy(particleEffectGO, 5f);
        }

        protected IEnumerator AnimationStopCallBack(Animator targetAnimator, string stopState, System.Action callBackAction = null)
        {
            while (targetAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash != Animator.StringToHash(stopState))
            {
                // Wait until it hits that state
                yield return null;
            }

            if (callBackAction != null)
            {
                callBackAction();
            }
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            collectable.transform.GetChild(0).gameObject.SetActive(false);
            base.ShowCollectableAtProgressionBar(collectable);
        }

        protected override void DoJackpotWinHandler()
        {
            JackpotWinAnimationRoom1200 jpAnimationScript = jackpotAnimation.GetComponent<JackpotWinAnimationRoom1200>();
            jpAnimationScript.SetCallBackOnExit(() =>
            {
                // Deactivate Jackpot Game
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);

                audioManager.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
            });

            jackpotAnimation.GetComponent<JackpotWinAnimationRoom1200>().ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);

        } // end function : DoJackpotWinHandler

        #endregion // Implentation of FlipGame

    } // end class: Room1200FlipThreeJackpotGame

} // end namespace: ValbeTia.SlotMachine.Game
