/*
 * Draws a centred immediate-mode menu of token buttons. Clicking one starts the game through
 * Dino_DataManager.InitGame, using GameImpl's url and port and that button's label as the token,
 * then hides the menu. gameImpl must be set in the Inspector, and a Dino_DataManager must exist in
 * the scene when a button is pressed.
 */
using UnityEngine;

namespace MinoDex.Dino
{
    public class OnGuiToken : MonoBehaviour
    {
        public GameImpl gameImpl;
        /// <summary>
        /// Any button press clears this flag and nothing sets it back, so the menu appears only
        /// once per component lifetime.
        /// </summary>
        bool guiC = true;

        void OnGUI()
        {
            if (guiC == true)
            {
                // Flexible spaces before and after the row and the box push the box to the middle
                // of the full-screen area on both axes.
                GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
                GUILayout.FlexibleSpace();
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();

                GUILayout.BeginVertical("box");
                GUILayout.Label("Please select a token for login");

                // GUILayout.Button returns true only on the event that completes the click, so
                // InitGame runs once per press even though OnGUI is called several times per
                // frame.
                if (GUILayout.Button("YOUR_LOGIN_TOKEN_1"))
                {
                    Dino_DataManager dioDataManager = FindObjectOfType<Dino_DataManager>();
                    dioDataManager.InitGame(gameImpl.url, gameImpl.port, "YOUR_LOGIN_TOKEN_1");
                    // Clearing the flag stops drawing from the next OnGUI call. The rest of this
                    // pass still runs, so the Begin and End calls stay balanced.
                    guiC = false;
                }

                if (GUILayout.Button("YOUR_LOGIN_TOKEN_2"))
                {
                    Dino_DataManager dioDataManager = FindObjectOfType<Dino_DataManager>();
                    dioDataManager.InitGame(gameImpl.url, gameImpl.port, "YOUR_LOGIN_TOKEN_2");
                    guiC = false;
                }

                if (GUILayout.Button("YOUR_LOGIN_TOKEN_3"))
                {
                    Dino_DataManager dioDataManager = FindObjectOfType<Dino_DataManager>();
                    dioDataManager.InitGame(gameImpl.url, gameImpl.port, "YOUR_LOGIN_TOKEN_3");
                    guiC = false;
                }

                if (GUILayout.Button("YOUR_LOGIN_TOKEN_4"))
                {
                    Dino_DataManager dioDataManager = FindObjectOfType<Dino_DataManager>();
                    dioDataManager.InitGame(gameImpl.url, gameImpl.port, "YOUR_LOGIN_TOKEN_4");
                    guiC = false;
                }

                if (GUILayout.Button("YOUR_LOGIN_TOKEN_5"))
                {
                    Dino_DataManager dioDataManager = FindObjectOfType<Dino_DataManager>();
                    dioDataManager.InitGame(gameImpl.url, gameImpl.port, "YOUR_LOGIN_TOKEN_5");
                    guiC = false;
                }

                if (GUILayout.Button("YOUR_LOGIN_TOKEN_6"))
                {
                    Dino_DataManager dioDataManager = FindObjectOfType<Dino_DataManager>();
                    dioDataManager.InitGame(gameImpl.url, gameImpl.port, "YOUR_LOGIN_TOKEN_6");
                    guiC = false;
                }

                if (GUILayout.Button("YOUR_LOGIN_TOKEN_7"))
                {
                    Dino_DataManager dioDataManager = FindObjectOfType<Dino_DataManager>();
                    dioDataManager.InitGame(gameImpl.url, gameImpl.port, "YOUR_LOGIN_TOKEN_7");
                    guiC = false;
                }

                if (GUILayout.Button("YOUR_LOGIN_TOKEN_8"))
                {
                    Dino_DataManager dioDataManager = FindObjectOfType<Dino_DataManager>();
                    dioDataManager.InitGame(gameImpl.url, gameImpl.port, "YOUR_LOGIN_TOKEN_8");
                    guiC = false;
                }

                GUILayout.EndVertical();

                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                GUILayout.FlexibleSpace();
                GUILayout.EndArea();
            }
        }
    }
}
