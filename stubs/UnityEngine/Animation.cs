// Stand-in for Unity's Animator, AnimationClip, AnimationCurve and Keyframe. An Animator plays, for a state, the clip of
// that name that the scene gives it: the clip's curves key a child's local position or a component's field over time,
// sampled each frame after Update while the state plays, the last value held at its end.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        // Between two keys the value eases in and out, as Unity's keys with flat tangents do; two keys at one time step.
        public float Evaluate(float time)
        {
            for (int i = 1; i < keys.Length; i++)
            {
                if (time < keys[i].time)
                {
                    float t = Mathf.Clamp01((time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * t * t * (3f - 2f * t);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public sealed class AnimationClip : Object
    {
        class Binding
        {
            public string path;
            public Type type;
            public string property;
            public AnimationCurve curve;
        }

        readonly List<Binding> bindings = new List<Binding>();

        // Transform curves key "localPosition.x", ".y" or ".z"; other types key a public field, a bool set from 0.5 up.
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            bindings.Add(new Binding { path = relativePath, type = type, property = propertyName, curve = curve });
        }

        public void SampleAnimation(GameObject go, float time)
        {
            foreach (Binding b in bindings)
            {
                Transform target = b.path == "" ? go.transform : go.transform.Find(b.path);
                float value = b.curve.Evaluate(time);
                if (b.type == typeof(Transform))
                {
                    Vector3 p = target.localPosition;
                    switch (b.property[b.property.Length - 1])
                    {
                        case 'x': p.x = value; break;
                        case 'y': p.y = value; break;
                        default: p.z = value; break;
                    }
                    target.localPosition = p;
                }
                else
                {
                    FieldInfo f = b.type.GetField(b.property);
                    f.SetValue(target.gameObject.components.Find(b.type.IsInstanceOfType), f.FieldType == typeof(bool) ? (object)(value >= 0.5f) : value);
                }
            }
        }
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> playing = new List<Animator>();

        // The clips of the controller the scene gives this Animator; a state plays the clip of its name.
        public AnimationClip[] clips;
        [NonSerialized] AnimationClip clip;
        [NonSerialized] float time;

        public string currentState { get; private set; }

        public void Play(string stateName)
        {
            currentState = stateName;
            clip = clips == null ? null : Array.Find(clips, c => c.name == stateName);
            time = 0f;
            if (clip != null && !playing.Contains(this))
            {
                playing.Add(this);
            }
        }

        internal static void Step()
        {
            playing.RemoveAll(a => a.destroyed || a.clip == null);
            foreach (Animator a in playing.ToArray())
            {
                if (a.isActiveAndEnabled)
                {
                    a.time += Time.deltaTime;
                    a.clip.SampleAnimation(a.gameObject, a.time);
                }
            }
        }
    }
}
