/*
 * Shows a modal error panel for a Package of code, message and severity. The static Show reuses
 * the handler held in a static field, or instantiates the ErrorMessage-Canvas prefab from
 * Resources. SetupThisError then shows the panel, enables its own event system only when no other
 * is active, rejects the empty default package, rewrites special messages, fills the texts and
 * shows one button for the severity. Dismissing destroys the object and clears the static field,
 * so the next Show spawns a new one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;

using OneSDK.StarterPack;
using OneSDK.Spec;
using BriveMex;

namespace OneSDK.Utility
{
    public class ErrorCodeHandler : MonoBehaviour
    {

        /// <summary>
        /// Error details passed to Show; the parameterless constructor yields code 0 with type
        /// Resolvable, which SetupThisError treats as no error and dismisses.
        /// </summary>
        [System.Serializable]
        public class Package
        {
            public int code;
            public string message;
            public string otherInfo;
            public ErrorType type;

            /// <summary>
            /// type defaults to Low, so a package built here with code 0 still counts as a real
            /// error.
            /// </summary>
            public Package(int code, string message, string otherInfo, OneSDK.Spec.ErrorType type = ErrorType.Low)
            {
                this.code = code;
                this.message = message;
                this.otherInfo = otherInfo;
                this.type = type;
            }

            public Package()
            {
                code = 0;
                message = string.Empty;
                otherInfo = string.Empty;
                type = ErrorType.Resolvable;
            }
        }

        [Header("MainPanel")]
        [SerializeField] GameObject errorPanel;

        [Header("Button")]
        public Button button1;
        public Button button2;
        public Button button3;

        public Text txtTitleCode;
        public Text txtMessage;

        [Header("Handling Input")]
        [SerializeField] UnityEngine.EventSystems.EventSystem eventSystemObj;

        Package errorPackage;
        /// <summary>
        /// Static so Show can find the live handler; set in Awake and cleared in Dismiss.
        /// </summary>
        static GameObject errorCodeHandlerObj;
        const string PrefabObjectName = "ErrorMessage-Canvas";

        Button buttonResolve, buttonLow, buttonMid, buttonHigh, buttonFatal;

        void Awake()
        {
            // Awake also runs during the Instantiate in Show, and a handler already placed in the
            // scene registers itself here, so Show reuses it instead of spawning the prefab.
            errorCodeHandlerObj = gameObject;

            buttonLow = button1;
            // These listeners stay for the object's life, except button3's, which
            // SetupButtonSelection replaces for High and Fatal errors.
            button1.onClick.AddListener(() => { Dismiss(); });
            button2.onClick.AddListener(() => { ReloadScene(); });
            button3.onClick.AddListener(() => { ReturnToLobby(); });

            errorPanel.SetActive(false);

        }

        bool isErrorSceneIsValid(Package errorDetails)
        {
            // Only the exact pair of code 0 and Resolvable is rejected; e.g. code 0 with Low, or
            // code 2900 with Resolvable, passes.
            bool isValidScene = errorDetails.code != 0 || errorDetails.type != ErrorType.Resolvable;

            return isValidScene;
        }


        /// <summary>
        /// FindObjectsOfType returns only active objects, so a disabled backup is not counted, and
        /// any other active event system switches ours off.
        /// </summary>
        void ProcessEventSystemObjects()
        {
            // This search also finds our own event system, so ours is skipped when looking for
            // another one.
            UnityEngine.EventSystems.EventSystem[] eventList = FindObjectsOfType<UnityEngine.EventSystems.EventSystem>();

            //if there is no other event system left in scene, turns ours on
            if(System.Array.Exists(eventList, e => e != eventSystemObj))
            {
                Debug.Log("turn off our existing backup event system, since found outside");
                eventSystemObj.gameObject.SetActive(false);
            }
            else
            {
                Debug.Log("turn on our existing backup event system, since not found outside");
                eventSystemObj.gameObject.SetActive(true);

            }
        }


        void SetupThisError(Package _errorPackage)
        {
            // The panel is turned on before validation, but an invalid package then destroys the
            // whole object anyway.
            errorPanel.SetActive(true);
            this.errorPackage = _errorPackage;

            ProcessEventSystemObjects();

            if(!isErrorSceneIsValid(errorPackage))
            {
                Dismiss();
                return;
            }

            /*special handling*/
            HandleSpecialCase(errorPackage.code, errorPackage.message);

            /*set text message from error code */
            txtTitleCode.text = errorPackage.code.ToString();
            // Read after HandleSpecialCase, so for code 9200 the rewritten game message is what
            // appears.
            txtMessage.text = errorPackage.message;

            SetupButtonSelection(errorPackage.type);


        }

        /// <summary>
        /// Awake on a freshly instantiated prefab has already wired the buttons before
        /// SetupThisError runs.
        /// </summary>
        public static void Show(Package errorPackage)
        {
            //if the error panel is not there at first, spawn it
            Debug.LogWarning("Error Displayed");

            if (!errorCodeHandlerObj)
            {
                errorCodeHandlerObj = Instantiate(Resources.Load(PrefabObjectName)) as GameObject;
            }

            ErrorCodeHandler codeHandler = errorCodeHandlerObj.GetComponent<ErrorCodeHandler>();
            codeHandler.SetupThisError(errorPackage);

        }

        /// <summary>
        /// All three buttons are hidden first, so a reused handler keeps none from an earlier
        /// error. Then one is shown: button1 (dismiss) for Low and any other type such as
        /// Resolvable, button2 (reload) for Medium, and button3 for High and Fatal.
        /// </summary>
        void SetupButtonSelection(ErrorType type)
        {
            button1.gameObject.SetActive(false);
            button2.gameObject.SetActive(false);
            button3.gameObject.SetActive(false);

            switch (type)
            {
                case ErrorType.Low:
                    button1.gameObject.SetActive(true);
                    break;

                case ErrorType.Medium:
                    button2.gameObject.SetActive(true);
                    break;

                case ErrorType.High:
                    // button3 is shared by High and Fatal, so its listeners are cleared before
                    // adding one; otherwise both actions could fire on one click.
                    button3.onClick.RemoveAllListeners();
                    button3.onClick.AddListener(() => { ReturnToLobby(); });
                    button3.gameObject.SetActive(true);
                    break;
                case ErrorType.Fatal:

                    button3.onClick.RemoveAllListeners();
                    button3.onClick.AddListener(() => { HandleFatalBackToApplicationStart(); });
                    button3.gameObject.SetActive(true);
                    break;
                default:
                    button1.gameObject.SetActive(true);
                    break;
            }
        }


        void Dismiss()
        {
            Debug.Log("going to dismiss this error object");
            // Cleared before destroying, so the next Show spawns a new prefab instead of using a
            // destroyed reference.
            errorCodeHandlerObj = null;
            DestroyImmediate(gameObject);
        }

        void ReturnToLobby()
        {
            Debug.Log("going to return to lobby");
            ValbeTiaGameManager.Instance.BackToLobby();
        }


        void ReloadScene()
        {
            ValbeTiaGameManager.Instance.ReloadScene();
        }







        /*********Special Case**********/
        void HandleSpecialCase(int code, string errorMessage)
        {
            // Only code 9200 is special: its message is replaced with one naming the unfinished
            // game.
            switch (code)
            {
                case 9200:

                    errorPackage.message = ResolveMessage(errorMessage);

                    break;
            }
        }

        /// <summary>
        /// Takes the text between the last '&lt;' and the last '&gt;' as the game id. E.g. "...
        /// &lt;800005&gt;" gives an index just past '&lt;' and a length of 6, so "800005", which
        /// GetGameNameWithId turns into Panther Moon.
        /// </summary>
        string ResolveMessage(string message)
        {
            int index = message.LastIndexOf("<") + 1;
            int length = message.LastIndexOf(">") - index;

            string idCode = message.Substring(index, length);

            return "Player is required to complete unfinished progress in Game : [" + GetGameNameWithId(idCode) + "]";
        }

        string GetGameNameWithId(string id)
        {

            // The table is rebuilt on every call; ids not in it come back as "GameId-" plus the
            // id, e.g. "123" gives "GameId-123".
            Dictionary<string, string>  idGameNameHolder = new Dictionary<string, string>()
            {
                    {"800005","Panther Moon"},
                    {"800002","Great Blue"},
                    {"810001","Monkey Thunderbolt"}
            };


            if( ! idGameNameHolder.ContainsKey(id))
            {

                return "GameId-" + id;
            }

            return idGameNameHolder[id];

        }

        /// <summary>
        /// Bound to button3 only when the error is Fatal.
        /// </summary>
        void HandleFatalBackToApplicationStart()
        {
            AGameHelper.FindGameHelper().BackToAppStart();
        }



    }


}// end name space
