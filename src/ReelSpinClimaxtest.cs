/*
 * Repeats a local-y move to -12.755 repeatCount times, then makes one 2.5 s ease-out move after
 * those repeats' total time.
 */
using UnityEngine;

public class ReelSpinClimaxtest : MonoBehaviour {
    public float time;
    public int repeatCount;

	void Start () {
        Loop();
    }
    void Loop() {

        LeanTween.moveLocalY(gameObject, -12.755f,time).setRepeat(repeatCount);
        LeanTween.delayedCall(time* repeatCount, () =>
        {
            LeanTween.moveLocalY(gameObject, -12.755f, 2.5f).setEase(LeanTweenType.easeOutExpo);
        });
	}
}
