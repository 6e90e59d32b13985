/*
 * Covers the screen during the first load while the display switches to portrait. Awake shows the
 * cover objects, remembers the screen width and requests the switch. Update treats any width
 * change as the switch having happened. It then shows the transition, hides the covers and starts
 * the minimum display timer. Loading is hidden only once both NotifyLoginCompleted and that timer
 * have fired, in either order, after which this object deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    //Responsible for controlling the loading animations & screen switch at first run
    public class VerticalLoading : MonoBehaviour
    {
        [SerializeField]
        VerticalScreenSwitcher screenSwitcher;

        [SerializeField]
        GameObject[] coverObjects;

        [SerializeField]
        UITransitionHandler transition;

        [SerializeField]
        float minLoadingShowTime;

        [SerializeField]
        bool disableLoadingIndicator;

        [SerializeField]
        GenericUnityEventTriggerHandler stateReporter;

        [SerializeField]
        SlotMachineController coreController;

        bool checking = false;
        bool loginCompleted = false;
        bool minShowTimeFinished = false;

        /// <summary>
        /// Screen width at Awake; any later difference counts as the orientation change.
        /// </summary>
        float screenChangeDeterminant;

        void Awake()
        {

            if(disableLoadingIndicator)
            {
                LoadingIndicatorManager.Hide();
            }
            SetCoverObjectsActive(true);

            screenChangeDeterminant = Screen.width;
            checking = true;
            //execute the screen switching
            StartCoroutine(ExecuteSwitchScreen(0));

            if(coreController == null)
            {
                coreController = GameObject.FindObjectOfType<SlotMachineController>();
            }
        }

        void Update()
        {
            // PostScrenChangeHandler clears checking, so it runs once.
            if(checking && screenChangeDeterminant != Screen.width)
            {
                PostScrenChangeHandler();
            }
        }

        public void NotifyLoginCompleted()
        {
            loginCompleted = true;
            HideLoadingChecking();
        }

        void PostScrenChangeHandler()
        {
            checking = false;
            transition.Show(()=>
            {
                SetCoverObjectsActive(false);
                if(!disableLoadingIndicator)
                {
                    LoadingIndicatorManager.Show();
                }
            });

            // The minimum display timer only starts after the width change; without one,
            // minShowTimeFinished never sets and loading never hides.
            StartCoroutine(ExecuteSetLoadingShowFinished(minLoadingShowTime));
        }

        IEnumerator ExecuteSetLoadingShowFinished(float delay)
        {
            yield return new WaitForSeconds(delay);
            minShowTimeFinished = true;
            HideLoadingChecking();
        }

        void HideLoadingChecking()
        {
            // Both flags are needed; whichever of the two callers runs second triggers the hide.
            if (loginCompleted && minShowTimeFinished)
            {
                transition.Hide(()=>{
                    this.gameObject.SetActive(false);
                });

                // coreController.HideLoading is only called when the loading indicator is enabled.
                if(!disableLoadingIndicator)
                {
                    LoadingIndicatorManager.Hide();
                    coreController.HideLoading();
                }
            }
        }

        void SetCoverObjectsActive(bool toActive)
        {
            for (int i = 0; i < coverObjects.Length; i++)
            {
                coverObjects[i].SetActive(toActive);
            }
        }

        IEnumerator ExecuteSwitchScreen(float delay)
        {
            yield return new WaitForSeconds(delay);
            screenSwitcher.Execute();
        }
    }
}
