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
            Vector3 p = center;
            Vector3 s = size;
            Quaternion q = Quaternion.identity;
            body = null;
            for (Transform t = transform; t != null; t = t.parentValue)
            {
                p = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, p);
                s = Vector3.Scale(t.localScale, s);
                q = t.localRotation * q;
                for (int i = 0; body is null && i < t.gameObjectValue.components.Count; i++)
                {
                    body = t.gameObjectValue.components[i] as Rigidbody;
                }
            }
            world = p;
            axes[0] = q * Vector3.right;
            axes[1] = q * Vector3.up;
            axes[2] = q * Vector3.forward;
            half[0] = Math.Abs(s.x) / 2f;
            half[1] = Math.Abs(s.y) / 2f;
            half[2] = Math.Abs(s.z) / 2f;
            extent = new Vector3(Reach(Vector3.right), Reach(Vector3.up), Reach(Vector3.forward));
        }

        internal float Reach(Vector3 axis)
        {
            float r = 0f;
            for (int i = 0; i < 3; i++)
            {
                r += half[i] * Math.Abs(Vector3.Dot(axes[i], axis));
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
