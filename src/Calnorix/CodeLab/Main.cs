/*
 * Builds a FakeOpLoginConnector on Start and logs the value returned by its InitParameters,
 * prefixed with a fixed label.
 */
using OneSDK.StarterPack;
using UnityEngine;
using ValbeTia.Net;
namespace Calnorix.CodeLab
{
    public class Main : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
            FakeOpLoginConnector fakeOpLoginConnector = new FakeOpLoginConnector();

            Debug.Log("OpLoginConnector" + fakeOpLoginConnector.InitParameters());
        }
    }
}
