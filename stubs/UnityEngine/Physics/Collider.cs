// Stand-in for Unity's Collider, BoxCollider and Collision: the box the physics step tests, in its object's space.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        [NonSerialized] internal Rigidbody body;
        [NonSerialized] internal Vector3 world;
        [NonSerialized] internal Vector3 extent;
        [NonSerialized] internal readonly Vector3[] axes = new Vector3[3];
        [NonSerialized] internal readonly float[] half = new float[3];

        internal void Place()
        {
            Transform t = transform;
            Quaternion q = t.rotation;
            Vector3 s = t.lossyScale;
            world = t.TransformPoint(center);
            axes[0] = q * Vector3.right;
            axes[1] = q * Vector3.up;
            axes[2] = q * Vector3.forward;
            half[0] = Math.Abs(s.x * size.x) / 2f;
            half[1] = Math.Abs(s.y * size.y) / 2f;
            half[2] = Math.Abs(s.z * size.z) / 2f;
            extent = new Vector3(Reach(new Vector3(1f, 0f, 0f)), Reach(new Vector3(0f, 1f, 0f)), Reach(new Vector3(0f, 0f, 1f)));
        }

        internal float Reach(Vector3 axis)
        {
            float r = 0f;
            for (int i = 0; i < 3; i++)
            {
                r += half[i] * Math.Abs(Engine.Dot(axes[i], axis));
            }
            return r;
        }
    }

    public class Collision
    {
        internal Rigidbody body;

        public Collider collider { get; internal set; }

        public GameObject gameObject
        {
            get { return body != null ? body.gameObject : collider.gameObject; }
        }
    }
}
