using UnityEngine;

namespace ValbeTia.MiniGames
{
    /// <summary>
    /// Holds no data or behaviour yet; both Unity callbacks are empty.
    /// </summary>
    public class MGSicBoDataManager : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
