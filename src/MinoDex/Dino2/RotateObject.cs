using UnityEngine;
namespace MinoDex.Dino2
{
    public class RotateObject : MonoBehaviour {
        public float speed;

        // Update is called once per frame
        void Update()
        {
            // Frame-rate independent: speed is degrees per second about Z, so 90 gives a quarter
            // turn each second.
            gameObject.transform.localEulerAngles += new Vector3(0, 0, Time.deltaTime*speed);
        }
    }
}
