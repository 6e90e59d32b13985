// Stand-in for the Unity engine: ConstantForce and ConstantForce2D, a force added to the body every physics step.
namespace UnityEngine
{
    public class ConstantForce : Behaviour
    {
        public Vector3 force;

        void FixedUpdate()
        {
            Rigidbody body = GetComponent<Rigidbody>();
            if (body != null) body.AddForce(force);
        }
    }

    public class ConstantForce2D : Behaviour
    {
        public Vector2 force;

        void FixedUpdate()
        {
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            if (body != null) body.AddForce(force);
        }
    }
}
