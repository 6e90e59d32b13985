/*
 * Draws a centered immediate-mode box of eight login token buttons. A click finds the scene's
 * FishDataManager and starts the game with the GameImpl url and port plus that button's token,
 * then clears a flag so the box is never drawn again.
 */
using UnityEngine;
using UnityEngine.Networking;
namespace MinoDex.Dino2
{
    public class OnGuiToken : MonoBehaviour
    {
        public GameImpl gameImpl;

        /// <summary>
        /// Starts true, and once any token is picked it stays false, so OnGUI draws nothing for the
        /// rest of the component's life.
        /// </summary>
        private bool guiC = true;
        private void OnGUI()
        {

            if (guiC)
            {

                // Flexible spaces before and after both groups push the box to the center of the
                // screen on both axes.
                GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));


                GUILayout.FlexibleSpace();
                GUILayout.BeginHorizontal();


                GUILayout.FlexibleSpace();
                GUILayout.BeginVertical("box");

                GUILayout.Label("Please select a token for login");


                // Each button's label is the same string it passes as the token, so any change
                // must touch both places.
                if (GUILayout.Button("TOKEN_1_PLACEHOLDER"))
                {


                    // FindObjectOfType searches the loaded scene on every click, so a
                    // FishDataManager must already exist when a button is pressed.
                    FishDataManager fishManager = FindObjectOfType<FishDataManager>();

                    // gameImpl must be assigned before any click, because its url and port are
                    // read here.
                    fishManager.InitGame(gameImpl.url, gameImpl.port, "TOKEN_1_PLACEHOLDER");

                    guiC= false;

                }
                if (GUILayout.Button("TOKEN_2_PLACEHOLDER"))
                {


                    FishDataManager fishManager = FindObjectOfType<FishDataManager>();


                    fishManager.InitGame(gameImpl.url, gameImpl.port, "TOKEN_2_PLACEHOLDER");




                    guiC = false;

                }
                if (GUILayout.Button("TOKEN_3_PLACEHOLDER"))
                {


                    FishDataManager fishManager = FindObjectOfType<FishDataManager>();

                    fishManager.InitGame(gameImpl.url, gameImpl.port, "TOKEN_3_PLACEHOLDER");




                    guiC = false;

                }
                if (GUILayout.Button("TOKEN_4_PLACEHOLDER"))
                {


                    FishDataManager fishManager = FindObjectOfType<FishDataManager>();

                    fishManager.InitGame(gameImpl.url, gameImpl.port, "TOKEN_4_PLACEHOLDER");




                    guiC = false;

                }
                if (GUILayout.Button("TOKEN_5_PLACEHOLDER"))
                {


                    FishDataManager fishManager = FindObjectOfType<FishDataManager>();

                    fishManager.InitGame(gameImpl.url, gameImpl.port, "TOKEN_5_PLACEHOLDER");




                    guiC = false;

                }
                if (GUILayout.Button("TOKEN_6_PLACEHOLDER"))
                {


                    FishDataManager fishManager = FindObjectOfType<FishDataManager>();

                    fishManager.InitGame(gameImpl.url, gameImpl.port, "TOKEN_6_PLACEHOLDER");




                    guiC = false;

                }
                if (GUILayout.Button("TOKEN_7_PLACEHOLDER"))
                {


                    FishDataManager fishManager = FindObjectOfType<FishDataManager>();

                    fishManager.InitGame(gameImpl.url, gameImpl.port, "TOKEN_7_PLACEHOLDER");




                    guiC = false;

                }
                if (GUILayout.Button("TOKEN_8_PLACEHOLDER"))
                {


                    FishDataManager fishManager = FindObjectOfType<FishDataManager>();

                    fishManager.InitGame(gameImpl.url, gameImpl.port, "TOKEN_8_PLACEHOLDER");




                    guiC = false;

                }


                // These End calls close the groups in reverse order of the Begin calls, which
                // GUILayout requires to stay balanced.
                GUILayout.EndVertical();
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                GUILayout.FlexibleSpace();


                GUILayout.EndArea();


            }
        }
    }
}
