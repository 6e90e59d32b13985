/*
 * Shakes a camera and a second object with looping LeanTween moves, then snaps both back to rest
 * through Reset once the loops end.
 */
using UnityEngine;

public class Dino_ShakeCamera : MonoBehaviour
{
    public GameObject camera1;
    public GameObject obj1;
    public float time;

    private void Start()
    {

    }


    private void Update()
    {

    }

    public void AppearShake()
    {
        // Eight loops of time each. The reset timer fires after all eight of them.
        LeanTween.moveLocal(camera1, new Vector3(0, 0.3f, -100), time).setLoopCount(8);
        LeanTween.moveLocal(obj1, new Vector2(-30f, 0), time).setLoopCount(8);
        // The extra 0.05 s lets the last loop finish before Reset runs; with time 0.05 the reset
        // fires at 0.45 s.
        LeanTween.delayedCall(gameObject, time * 8 + 0.05f, () =>
        {
            Reset();
        });

    }
    public void ShakeCamera()
    {
        // Unassigned targets are looked up by type and by name, so this path works without any
        // Inspector setup.
        if (camera1 == null)
            camera1 = FindObjectOfType<Camera>().gameObject;
        if (obj1 == null)
            obj1 = GameObject.Find("MapBackground");

        LeanTween.moveLocal(camera1, new Vector3(0.1f, 0.1f, -100), time).setLoopCount(2);
        LeanTween.moveLocal(obj1, new Vector2(-10f, -10), time).setLoopCount(2);
        LeanTween.delayedCall(gameObject, time * 2 + 0.05f, () =>
        {
            Reset();
        });
    }

    public void Reset()
    {
        obj1.transform.localPosition = new Vector3(0, 0, 0);
        camera1.transform.position = new Vector3(0, 0, -100);
    }
}
