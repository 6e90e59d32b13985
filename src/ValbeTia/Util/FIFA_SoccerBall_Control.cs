/*
 * Switches the ball's Animator between its Spin and Idle states by playing each state directly.
 */
using UnityEngine;

namespace ValbeTia.Util
{
    public class FIFA_SoccerBall_Control : MonoBehaviour
    {
        [SerializeField]
        private GameObject ballObj = null;
        
        public void SpinBall()
        {
            ballObj.GetComponent<Animator>().Play("Spin");
        }

        public void StopBall()
        {
            ballObj.GetComponent<Animator>().Play("Idle");
        }
    }
}
