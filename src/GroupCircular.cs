/*
 * Drives a group of Circular children. Start links each child to this component and staggers their
 * starting angles. Once startAnim is set, Update grows the shared Radius in timed stages, and the
 * children read that radius every frame.
 */
using UnityEngine;

public class GroupCircular : MonoBehaviour
{
    public Circular[] circulars;
    public float Radius;
    public float RadiusSpeed = 1f, RotateSpeed = 1f;
    public bool startAnim;
    public float[] radiusStage;
    public float[] radiusTime;
    public float timer;
    public int stage;
    public float childStartingAngle = 0.5f;

    void Start()
    {
        for (int i = 0; i < circulars.Length; i++)
        {
            circulars[i].main = this;
            // Child i starts at i * childStartingAngle radians, so the default spacing gives 0,
            // 0.5, 1.0 and so on.
            circulars[i]._angle = i * childStartingAngle;
            circulars[i].SetAngle();
        }
    }


    void Update()
    {
        if (startAnim && stage < radiusTime.Length)
        {
            timer += Time.deltaTime;
            if (Radius < radiusStage[stage])
            {
                int multi = 1;
                // From stage 10 on, the radius grows four times as fast.
                if (stage >= 10) multi = 4;

                Radius += Time.deltaTime * RadiusSpeed*multi;
            }

            // A stage ends when its time runs out, whether or not its radius target was reached.
            if (timer >= radiusTime[stage])
            {
                timer = 0;
                stage++;
            }
        }
        
    }
}
