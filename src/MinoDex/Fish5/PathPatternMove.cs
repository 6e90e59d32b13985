// Joined from MinoDex.Fish4.PathPatternMove (written from its caller FishBehavior there), namespace changed to MinoDex.Fish5: moves a fish round an elliptical pattern until it dies.
using UnityEngine;

namespace MinoDex.Fish5
{
    public class PathPatternMove : MonoBehaviour
    {
        public float speed = 1;
        public float width = 4;
        public float height = 7;

        // Set by FishBehavior when the fish is caught: the pattern stops where it is.
        public bool isDeath;

        float timeCounter = 0;

        void Update()
        {
            if (isDeath)
            {
                return;
            }

            timeCounter += Time.deltaTime * speed;

            transform.localPosition = new Vector3(Mathf.Cos(timeCounter) * width, Mathf.Sin(timeCounter) * height, transform.localPosition.z);
        }
    }
}
