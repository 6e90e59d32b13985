/*
 * Holds two public button handlers: one looks up the game helper and calls its ReloadScene, the
 * other only logs.
 */
using OneSDK.StarterPack;
using UnityEngine;
using UnityEngine.UI;

public class CheatPanel : MonoBehaviour
{

    public void ButtonSampleFunction()
    {
        IGameHelper gameHelper = AGameHelper.FindGameHelper();
        gameHelper.ReloadScene();
    }

    public void TestTwo()
    {
        Debug.Log("why this function couldn't be bound too?");
    }
}
