/*
 * Shows a centred login picker with eight fixed token buttons until one is clicked. Each button
 * finds the scene's FishDataManager and starts the game with the url and port from the assigned
 * gameImpl, plus that button's own label text as the token. The guiC flag then goes false, so
 * later OnGUI passes draw nothing.
 */
using UnityEngine;
namespace MinoDex.Fish4
{
    public class OnGuiToken : MonoBehaviour
    {
        public GameImpl gameImpl;
        /// <summary>
        /// Starts true and nothing here sets it back, so the picker never reappears once a token is
        /// picked.
        /// </summary>
        private bool guiC = true;
        /// <summary>
        /// Unity can call this several times per frame for layout and input events, so the Begin
        /// and End calls below must stay paired on every pass.
        /// </summary>
        void OnGUI()
        {

            if (guiC)
            {
                // Flexible space on all four sides of this full-screen area centres the box both
                // ways.
                GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
                GUILayout.FlexibleSpace();
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                GUILayout.BeginVertical("box");
                GUILayout.Label("Please select a token for login");
                // Button returns true only on the pass handling the click, so at most one InitGame
                // call runs per click.
                if (GUILayout.Button("TEST_LOGIN_TOKEN_1"))
                {
                    FishDataManager fishDataManager = FindObjectOfType<FishDataManager>();
                    fishDataManager.InitGame(gameImpl.url, gameImpl.port, "TEST_LOGIN_TOKEN_1");
                    // The panel hides from the next pass on; this pass still finishes its layout
                    // below.
                    guiC = false;
                }
                if (GUILayout.Button("TEST_LOGIN_TOKEN_2"))
                {
                    FishDataManager fishDataManager = FindObjectOfType<FishDataManager>();
                    fishDataManager.InitGame(gameImpl.url, gameImpl.port, "TEST_LOGIN_TOKEN_2");
                    guiC = false;
                }
                if (GUILayout.Button("TEST_LOGIN_TOKEN_3"))
                {
                    FishDataManager fishDataManager = FindObjectOfType<FishDataManager>();
                    fishDataManager.InitGame(gameImpl.url, gameImpl.port, "TEST_LOGIN_TOKEN_3");
                    guiC = false;
                }
                if (GUILayout.Button("TEST_LOGIN_TOKEN_4"))
                {
                    FishDataManager fishDataManager = FindObjectOfType<FishDataManager>();
                    fishDataManager.InitGame(gameImpl.url, gameImpl.port, "TEST_LOGIN_TOKEN_4");
                    guiC = false;
                }
                if (GUILayout.Button("TEST_LOGIN_TOKEN_5"))
                {
                    FishDataManager fishDataManager = FindObjectOfType<FishDataManager>();
                    fishDataManager.InitGame(gameImpl.url, gameImpl.port, "TEST_LOGIN_TOKEN_5");
                    guiC = false;
                }
                if (GUILayout.Button("TEST_LOGIN_TOKEN_6"))
                {
                    FishDataManager fishDataManager = FindObjectOfType<FishDataManager>();
                    fishDataManager.InitGame(gameImpl.url, gameImpl.port, "TEST_LOGIN_TOKEN_6");
                    guiC = false;
                }
                if (GUILayout.Button("TEST_LOGIN_TOKEN_7"))
                {
                    FishDataManager fishDataManager = FindObjectOfType<FishDataManager>();
                    fishDataManager.InitGame(gameImpl.url, gameImpl.port, "TEST_LOGIN_TOKEN_7");
                    guiC = false;
                }
                if (GUILayout.Button("TEST_LOGIN_TOKEN_8"))
                {
                    FishDataManager fishDataManager = FindObjectOfType<FishDataManager>();
                    fishDataManager.InitGame(gameImpl.url, gameImpl.port, "TEST_LOGIN_TOKEN_8");
                    guiC = false;
                }

                // These close the Begin calls in reverse order.
                GUILayout.EndVertical();
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                GUILayout.FlexibleSpace();
                GUILayout.EndArea();
            }
        }
    }
}
