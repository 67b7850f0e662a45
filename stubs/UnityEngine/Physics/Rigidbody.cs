// Stand-in for Unity's Rigidbody: velocity, gravity, drag and the forces the scripts add; Engine's physics step moves it.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Stub rigidbody: AddForce changes velocity at once, by Time.deltaTime over mass, while Unity
    /// keeps forces until its next fixed physics step.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
        public float drag;
        public float mass = 1f;

        public void AddForce(Vector3 force)
        {
            if (!isKinematic)
            {
                velocity += force * (Time.deltaTime / mass);
            }
        }

        public void AddForce(float x, float y, float z)
        {
            AddForce(new Vector3(x, y, z));
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 d = transform.position - explosionPosition;
            float dist = d.magnitude;
            if (dist > 0f && (explosionRadius <= 0f || dist <= explosionRadius))
            {
                float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
                AddForce(d * (explosionForce * falloff / dist));
            }
        }
    }
}
