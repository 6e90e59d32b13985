using UnityEngine;

public class Circular : MonoBehaviour
{
    public Vector2 Velocity = new Vector2(0, 0);
    public float RotateSpeed = 1f;
    public float Radius = 1f;

    private Vector2 _centre;
    public float _angle;
    public GroupCircular main;
    public bool isDeath;

    void Start()
    {
        _centre = transform.position;
    }

    void Update()
    {
        // Radius and speed are copied from the group each frame, so the group drives every child.
        if (main != null && main.startAnim && !isDeath)
        {
            Radius = main.Radius;
            RotateSpeed = main.RotateSpeed;
            _centre = _centre + Velocity * Time.deltaTime;
            _angle += RotateSpeed * Time.deltaTime;
            // Sin for x and Cos for y put angle 0 at the top (0, Radius), and a growing angle
            // moves clockwise. The position is this offset added to the centre, a point around the moving centre.
            Vector3 offset = (Vector3)_centre + new Vector3(Mathf.Sin(_angle), Mathf.Cos(_angle), 0f) * Radius;
            Vector3 targetAngleAxisVector = new Vector3(0f, 0f, (offset.x - transform.position.x > 0 ? -1 : 1) * Vector2.Angle((offset - transform.position), Vector2.up));
            Quaternion targetOrientation = Quaternion.Euler(targetAngleAxisVector);
            // Turning is capped at 300 degrees per second, so the facing lags sharp changes.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetOrientation, (300) * Time.deltaTime);
            transform.position = offset;
        }
    }

    /// <summary>
    /// Snaps the facing with no turn cap, for use before the animation starts.
    /// </summary>
    public void SetAngle()
    {
        Vector3 offset = new Vector3(Mathf.Sin(_angle), Mathf.Cos(_angle), 0f) * Radius;
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, (offset.x - transform.position.x > 0 ? -1 : 1) * Vector2.Angle((offset - transform.position), Vector2.up)));
    }
}
