// Stand-in for Unity's physics step: moves rigidbodies under gravity and drag, and sends the trigger and collision
// messages of overlapping box colliders where one side has a rigidbody.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Engine
    {
        const float CellSize = 2f;
        const float Slop = 0.001f;

        class Contact
        {
            public BoxCollider a;
            public BoxCollider b;
            public bool trigger;
        }

        static readonly List<BoxCollider> colliders = new List<BoxCollider>();
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly Dictionary<int, List<BoxCollider>> cells = new Dictionary<int, List<BoxCollider>>();
        static readonly List<KeyValuePair<Contact, string>> messages = new List<KeyValuePair<Contact, string>>();
        static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
        static Dictionary<long, Contact> touching = new Dictionary<long, Contact>();

        static partial void StepPhysics()
        {
            // The step advances once per call by the frame's Time.deltaTime, whereas Unity steps
            // physics at the fixed timestep, possibly several times or not at all in a frame.
            float dt = Time.deltaTime;
            if (dt <= 0f)
            {
                return;
            }
            colliders.Clear();
            bodies.Clear();
            foreach (GameObject go in Live())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is Rigidbody rb && !rb.destroyed)
                        {
                            bodies.Add(rb);
                        }
                        else if (c is BoxCollider box && box.enabled && !box.destroyed)
                        {
                            colliders.Add(box);
                        }
                    }
                }
            }
            foreach (Rigidbody rb in bodies)
            {
                if (!rb.isKinematic)
                {
                    if (rb.useGravity)
                    {
                        // Gravity is a fixed -9.81 on y here, where Unity uses the settable
                        // Physics.gravity, whose default is the same.
                        rb.velocity += new Vector3(0f, -9.81f * dt, 0f);
                    }
                    rb.velocity = rb.velocity * (1f / (1f + rb.drag * dt));
                    rb.transform.position += rb.velocity * dt;
                }
            }
            foreach (List<BoxCollider> list in cells.Values)
            {
                list.Clear();
            }
            foreach (BoxCollider box in colliders)
            {
                box.Place();
                for (int z = Cell(box, -1f); z <= Cell(box, 1f); z++)
                {
                    if (!cells.TryGetValue(z, out List<BoxCollider> list))
                    {
                        cells[z] = list = new List<BoxCollider>();
                    }
                    list.Add(box);
                }
            }
            // Overlapping solid boxes are only detected and reported here and are never pushed
            // apart, unlike Unity, which resolves the contact and changes the bodies' velocities.
            foreach (BoxCollider a in colliders)
            {
                if (a.body != null)
                {
                    for (int z = Cell(a, -1f); z <= Cell(a, 1f); z++)
                    {
                        foreach (BoxCollider b in cells[z])
                        {
                            Touch(a, b);
                        }
                    }
                }
            }
            // Only enter messages and trigger exits are produced here, while Unity also sends
            // OnCollisionExit and the Stay messages for pairs that keep touching.
            foreach (KeyValuePair<long, Contact> p in contacts)
            {
                Contact c = p.Value;
                if (c.trigger && !touching.ContainsKey(p.Key) && !c.a.destroyed && !c.b.destroyed)
                {
                    messages.Add(new KeyValuePair<Contact, string>(c, "OnTriggerExit"));
                }
            }
            foreach (KeyValuePair<long, Contact> p in touching)
            {
                if (!contacts.ContainsKey(p.Key))
                {
                    messages.Add(new KeyValuePair<Contact, string>(p.Value, p.Value.trigger ? "OnTriggerEnter" : "OnCollisionEnter"));
                }
            }
            Dictionary<long, Contact> old = contacts;
            contacts = touching;
            touching = old;
            touching.Clear();
            foreach (KeyValuePair<Contact, string> m in messages.ToArray())
            {
                Tell(m.Key.a, m.Key.b, m.Value, m.Key.trigger);
                Tell(m.Key.b, m.Key.a, m.Value, m.Key.trigger);
            }
            messages.Clear();
        }

        static int Cell(BoxCollider box, float side)
        {
            return (int)Math.Floor((box.world.z + side * box.extent.z) / CellSize);
        }

        static void Touch(BoxCollider a, BoxCollider b)
        {
            if (ReferenceEquals(a, b) || ReferenceEquals(a.body, b.body))
            {
                return;
            }
            int ia = a.GetInstanceID();
            int ib = b.GetInstanceID();
            long key = ia < ib ? (long)ia << 32 | (uint)ib : (long)ib << 32 | (uint)ia;
            bool trigger = a.isTrigger || b.isTrigger;
            if (touching.ContainsKey(key) || !trigger && a.body.isKinematic && (b.body == null || b.body.isKinematic) || !Overlap(a, b))
            {
                return;
            }
            touching[key] = contacts.TryGetValue(key, out Contact c) ? c : new Contact { a = a, b = b, trigger = trigger };
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 d = b.world - a.world;
            if (Math.Abs(d.x) >= a.extent.x + b.extent.x - Slop || Math.Abs(d.y) >= a.extent.y + b.extent.y - Slop
                || Math.Abs(d.z) >= a.extent.z + b.extent.z - Slop)
            {
                return false;
            }
            for (int i = 0; i < 3; i++)
            {
                if (Apart(a, b, a.axes[i], d) || Apart(a, b, b.axes[i], d))
                {
                    return false;
                }
                for (int j = 0; j < 3; j++)
                {
                    if (Apart(a, b, Vector3.Cross(a.axes[i], b.axes[j]), d))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        static bool Apart(BoxCollider a, BoxCollider b, Vector3 axis, Vector3 d)
        {
            float len = axis.magnitude;
            return len > 0.0001f && Math.Abs(Vector3.Dot(d, axis)) >= a.Reach(axis) + b.Reach(axis) - Slop * len;
        }

        static void Tell(BoxCollider self, BoxCollider other, string message, bool trigger)
        {
            object arg = trigger ? other : (object)new Collision { collider = other, body = other.body };
            Tell(self.gameObject, message, arg);
            if (self.body != null && self.body.gameObject != self.gameObject)
            {
                Tell(self.body.gameObject, message, arg);
            }
        }

        static void Tell(GameObject go, string message, object arg)
        {
            if (!go.destroyed && go.activeInHierarchy)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        Send(mb, message, arg);
                    }
                }
            }
        }
    }
}
