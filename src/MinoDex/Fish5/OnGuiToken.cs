/*
 * Draws a centered immediate-mode box with eight buttons, each of which starts the game connection
 * with a fixed token. A click finds the scene's FishDataManager and passes it the url and port
 * held by the linked GameImpl. It then clears guiC, so the box is not drawn again. gameImpl is set
 * in the Inspector, and its address should already be chosen, as Awake does, before a button is
 * pressed.
 */
using UnityEngine;

namespace MinoDex.Fish5{
public class OnGuiToken : MonoBehaviour {

    public GameImpl gameImpl;
    /// <summary>
    /// Starts true. Once a button sets it to false, nothing here sets it back, so the panel does
    /// not return.
    /// </summary>
    bool guiC = true;

    private void OnGUI(){

        if(guiC){

            // Flexible space before and after both the horizontal group and the vertical box
            // centers the panel on screen.
            GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));

            GUILayout.FlexibleSpace();

            GUILayout.BeginHorizontal();

            GUILayout.FlexibleSpace();

            GUILayout.BeginVertical("box");

            GUILayout.Label("Please select a token for login");

            // GUILayout.Button returns true only in the GUI pass that handles the click.
            if(GUILayout.Button("TOKEN_PLACEHOLDER_1")){

                // The manager is looked up on every click rather than cached. At least one must
                // exist in the scene.
                FishDataManager manager = FindObjectOfType<FishDataManager>();
                manager.InitGame(gameImpl.url, gameImpl.port, "TOKEN_PLACEHOLDER_1");

                // The rest of the current OnGUI pass still draws the panel. It disappears from the
                // next pass on.
                guiC = false;

            }
            if(GUILayout.Button("TOKEN_PLACEHOLDER_2")){

                FishDataManager manager = FindObjectOfType<FishDataManager>();
                manager.InitGame(gameImpl.url, gameImpl.port, "TOKEN_PLACEHOLDER_2");

                guiC = false;

            }
            if(GUILayout.Button("TOKEN_PLACEHOLDER_3")){

                FishDataManager manager = FindObjectOfType<FishDataManager>();
                manager.InitGame(gameImpl.url, gameImpl.port, "TOKEN_PLACEHOLDER_3");

                guiC = false;

            }
            if(GUILayout.Button("TOKEN_PLACEHOLDER_4")){

                FishDataManager manager = FindObjectOfType<FishDataManager>();
                manager.InitGame(gameImpl.url, gameImpl.port, "TOKEN_PLACEHOLDER_4");

                guiC = false;

            }
            if(GUILayout.Button("TOKEN_PLACEHOLDER_5")){

                FishDataManager manager = FindObjectOfType<FishDataManager>();
                manager.InitGame(gameImpl.url, gameImpl.port, "TOKEN_PLACEHOLDER_5");

                guiC = false;

            }
            if(GUILayout.Button("TOKEN_PLACEHOLDER_6")){

                FishDataManager manager = FindObjectOfType<FishDataManager>();
                manager.InitGame(gameImpl.url, gameImpl.port, "TOKEN_PLACEHOLDER_6");

                guiC = false;

            }
            if(GUILayout.Button("TOKEN_PLACEHOLDER_7")){

                FishDataManager manager = FindObjectOfType<FishDataManager>();
                manager.InitGame(gameImpl.url, gameImpl.port, "TOKEN_PLACEHOLDER_7");

                guiC = false;

            }
            if(GUILayout.Button("TOKEN_PLACEHOLDER_8")){

                FishDataManager manager = FindObjectOfType<FishDataManager>();
                manager.InitGame(gameImpl.url, gameImpl.port, "TOKEN_PLACEHOLDER_8");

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
