/*
 * On Awake, takes the Animators from a GroupBehavior's specialAnim, sets each one's "pattern"
 * integer to 1, logs it and plays state "1" from the start on layer 0. Pressing S later logs each
 * Animator's current pattern.
 */
using UnityEngine;
using MinoDex.Fish10;

public class testin : MonoBehaviour {

    public GroupBehavior gb;
    public Animator[] asd;

    private void Awake()
    {
        // Any array set in the Inspector is replaced, so asd and specialAnim hold the same
        // Animators.
        asd= gb.specialAnim;
        for(int i=0;i< asd.Length; i++)
        {
            asd[i].SetInteger("pattern",1);
            Debug.LogError(asd[i].GetInteger("pattern"));
            asd[i].Play("1", 0,0);
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyUp(KeyCode.S))
        {
            for (int i = 0; i < asd.Length; i++)
            {
                Debug.LogError(asd[i].GetInteger("pattern"));
            }
        }
    }
}
