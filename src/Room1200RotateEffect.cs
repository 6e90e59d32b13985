/*
 * Spins the object without end and pulses its size while it is enabled; disabling it cancels every
 * tween on the object, which stops both.
 */
using UnityEngine;

public class Room1200RotateEffect : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        // setLoopClamp restarts the 360-degree turn from zero at each end, so the object makes one
        // full turn every 5 seconds.
        LeanTween.rotateAround(gameObject, Vector3.back, 360.0f, 5.0f).setLoopClamp();

        IsScale(false);
    }

    void OnDisable()
    {
        LeanTween.cancel(gameObject);
    }

    /// <summary>
    /// Each scale tween's completion calls this with the opposite flag, so the size goes 1 → 1.2 →
    /// 1 over two seconds and repeats. LeanTween.cancel in OnDisable drops the pending tween, and
    /// the chain ends there.
    /// </summary>
    void IsScale(bool isScale)
    {
        if (!isScale)
        {
            LeanTween.scale(gameObject, new Vector2(1.2f, 1.2f), 1f).setOnComplete(() =>
            {
                IsScale(true);
            });
        }
        else
        {
            LeanTween.scale(gameObject, new Vector2(1f, 1f), 1f).setOnComplete(() =>
            {
                IsScale(false);
            });

        }
    }

}
