/*
 * Moves the object in a straight line each frame and bounces it off trigger colliders tagged
 * "Wall". Side walls flip the horizontal heading and other walls flip the vertical one, and the
 * sprite then turns to face the new heading.
 */
using UnityEngine;
public class ChildMove : MonoBehaviour
{
    Vector3 direction;
    float speed = 1;
    void Start()
    {

        // The int overload of Random.Range excludes 180, so each component is 0–179 and the vector
        // is not normalized; its length sets the actual speed.
        direction = new Vector3(Random.Range(0, 180), Random.Range(0, 180), 0);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateMovement();
    }

    private void UpdateMovement()
    {
        transform.position = transform.position + direction * speed * Time.deltaTime;

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        GetComponent<SpriteRenderer>().flipY = false;
        if (other.tag == "Wall")
        {


            if (other.name.Contains("Left") || other.name.Contains("Right"))
            {
                direction = new Vector3(-direction.x, direction.y, direction.z);
            transform.position += new Vector3(other.transform.GetChild(0).position.x - transform.position.x, 0, 0);
            }
            else
            {
                direction = new Vector3(direction.x, -direction.y, direction.z);
                transform.position += new Vector3(0 , other.transform.GetChild(0).position.y - transform.position.y, 0);
            }


            float angele = Vector2.Angle(direction, Vector2.up);


            // Vector2.Angle returns an unsigned 0–180, so the sign comes from x: a direction of
            // (-1, 1) gives 45 and a rotation of +45 degrees.
            transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * angele);
        }
    }
}
