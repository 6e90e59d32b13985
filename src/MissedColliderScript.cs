/*
 * Shows the sad CaiShen face and sweat when a Slot800/FuDai object enters this trigger. It
 * restores face 0 half a second after the most recent entry of any object. playerFace needs at
 * least three sprites.
 */
using ValbeTia.SlotMachine.Game;
using UnityEngine;

public class MissedColliderScript : MonoBehaviour
{
    [Header("CaiShen Face Change")]
    [Tooltip("Change CaiShen facial expressions")]
    public GameObject caiShenFace;
    public Sprite[] playerFace;
    public GameObject sadSweat;
    int chaiShenFaceTween;

    void Awake()
    {
        ResetCaiShenFace();
    }

    // Event on Trigger collision 
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Slot800/FuDai")
        {
            caiShenFace.transform.GetComponent<SpriteRenderer>().sprite = playerFace[2];
            sadSweat.SetActive(true);
        }

        // Cancelling the pending call means repeated entries extend the sad face instead of ending
        // it early.
        LeanTween.cancel(chaiShenFaceTween);
        chaiShenFaceTween = LeanTween.delayedCall(0.5f, () =>
        {
            ResetCaiShenFace();
        }).id;
    }

    void ResetCaiShenFace()
    {
        caiShenFace.transform.GetComponent<SpriteRenderer>().sprite = playerFace[0];
        sadSweat.SetActive(false);
    }
}
