/*
 * Resets the jackpot enter transition by returning its Animator to the Idle state.
 */
using UnityEngine;

public class Room5401_JPTextController : MonoBehaviour
{
    public GameObject jpEnterTransition;

    public void ResetAnimation(){
        jpEnterTransition.GetComponent<Animator> ().Play ("Idle");
    }
}
