/*
 * Popup panel for one error. Setup writes the title and description, putting the code in front
 * when one is given, activates the layout that matches the requested ErrorMessageLayout, hooks up
 * its buttons and shows the panel through the transition handler. A button press disables all
 * buttons, hides the panel and, once hiding finishes, reports the node and the pressed button
 * index to the callback given in Setup. The controller uses that index to pick a callback and then
 * destroys the node.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.ErrorMessage
{
    public class ErrorMessageNode : MonoBehaviour
    {
        #region Setup Panel
        [SerializeField]
        private Text titleText;

        [SerializeField]
        private Text descriptionText;

        [SerializeField]
        private UITransitionHandler transitionHandler;

        [SerializeField]
        private GameObject exitMask;

        [SerializeField]
        private LayoutReference[] layoutReferences;

        #endregion

        #region Internal Varblies
        private Action<ErrorMessageNode, int> nodeFinishedCallback;
        private LayoutReference targetedReference;
        #endregion

        #region Setup
        /// <summary>
        /// Setup error body
        /// </summary>
        /// <param name="title"> Title of the error </param>
        /// <param name="description"> Description of the error </param>
        /// <param name="errorCode"> Associated error code </param>
        /// <param name="layout"> Targetted layout object for this error message object </param>
        /// <param name="nodeFinishedCallback"> Callback function for when user has clicked on any of the button on the pop up panel </param>
        public void Setup(string title, string description, string errorCode, ErrorMessageLayout layout, Action<ErrorMessageNode, int> nodeFinishedCallback)
        {
            this.nodeFinishedCallback = nodeFinishedCallback;

            if(titleText != null)
            {
                titleText.text = title;
            }
            
            string displayErrorCode = string.Empty;

            // Example: errorCode "702" and description "X" display as "( 702 )\nX"; an empty code
            // displays just "X".
            if(errorCode != String.Empty)
            {
                displayErrorCode = "( " + errorCode + " )";
            }

            if(descriptionText != null)
            {
                string displayText = string.Empty;
                if(displayErrorCode != string.Empty)
                {
                    displayText = displayText + displayErrorCode + "\n";
                }

                displayText += description;

                descriptionText.text = displayText;
            }

            // Matching layouts are activated and all others are hidden; if several match, the last
            // one becomes targetedReference.
            for (int i = 0; i < layoutReferences.Length; i++)
            {
                LayoutReference reference = layoutReferences[i];

                if(reference.layout == layout)
                {
                    // Active the layout

                    targetedReference = reference;

                    reference.layoutHolder.SetActive(true);
                    for (int j = 0; j < reference.buttons.Length; j++)
                    {
                        // Copies j so that each lambda captures its own index; the loop variable
                        // itself is shared across iterations and would end at the array length.
                        int index = j;
                        reference.buttons[j].RegisterEventCallback(SelectableEventReactor.EventType.OnPointerUp, (parameter, parameters)=> { ButtonClicked(index); } );
                    }
                }
                else
                {
                    reference.layoutHolder.SetActive(false);
                }
            }

            exitMask.SetActive(true);
            transitionHandler.Show();
        }

        private void ButtonClicked(int index)
        {
            // Disabling every button stops a second press from reporting again while the panel
            // hides.
            for (int i = 0; i < targetedReference.buttons.Length; i++)
            {
                targetedReference.buttons[i].interactable = false;
            }

            exitMask.SetActive(false);
            // The callback waits until the hide transition completes, so the controller destroys
            // the node only after it has animated out.
            transitionHandler.Hide(()=> { nodeFinishedCallback(this, index); });
        }
        #endregion

        

        #region Internal Class
        [Serializable]
        public class LayoutReference
        {
            public ErrorMessageLayout layout;
            public GameObject layoutHolder;

            /// <summary>
            /// A button's position in this array is the index passed to the callback and used to
            /// choose among the controller's callbacks.
            /// </summary>
            public SelectableEventReactor[] buttons;
        }
        #endregion
    }
}
