/*
 * Moves its object around an ellipse at z 10, with a half-width of width and a half-height of
 * height, and can tint its sprite.
 */
using MinoDex.BranoNex;
using UnityEngine;

public class PathPatternMove2 : MonoBehaviour
{
    float timeCounter = 0;

    public float speed = 1;
    public float width = 4;
    public float height = 7;

    void Start()
    {

    }

    void Update()
    {
        timeCounter += Time.deltaTime * speed;

        float x = Mathf.Cos(timeCounter) * width;
        float y = Mathf.Sin(timeCounter) * height;
        float z = 10;

        transform.position = new Vector3(x, y, z);
        // The position gives an unsigned angle from straight up of 0 to 180 degrees. For example,
        // at timeCounter 0 the point is (4, 0), which gives 90.
        transform.rotation = Quaternion.Euler(0, 0, Vector2.Angle(transform.position, Vector2.up));
    }

    public void AlphaSprite(float _alpha)
    {
        gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, _alpha);
    }
}
