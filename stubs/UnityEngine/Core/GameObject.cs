// Stand-in for Unity's GameObject: components, tag, active state, and Find over the loaded scenes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal int scene = -1;
        internal bool isAsset;
        Transform transformValue;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transformValue = new Transform();
            Attach(transformValue);
            if (!asset)
            {
                Engine.Register(this);
            }
        }

        public Transform transform
        {
            get { return transformValue; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelfValue && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            activeSelfValue = value;
            // No OnEnable or OnDisable message is sent here. Unity sends them when the object
            // becomes active or inactive in the hierarchy.
            if (activeInHierarchy)
            {
                Engine.Awaken(this);
            }
            else if (!value)
            {
                Engine.Deactivated(this);
            }
        }

        public bool CompareTag(string t)
        {
            // In this stub, a tag that is not defined simply gives false. Unity reports an error
            // for an undefined tag.
            return tag == t;
        }

        void Attach(Component c)
        {
            c.gameObjectValue = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            if (c is Transform t)
            {
                components.Remove(transformValue);
                t.CopyFrom(transformValue);
                transformValue = t;
            }
            Attach(c);
            if (!isAsset)
            {
                Engine.Added(c);
            }
            return c;
        }

        internal Component AddClone(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type) && type != typeof(Transform))
            {
                return AddComponent(type);
            }
            if (type == typeof(Transform))
            {
                return transformValue;
            }
            Component c = (Component)Activator.CreateInstance(type);
            Attach(c);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            components.Remove(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(list, false, true);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectChildren(list, includeInactive);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            T[] all = GetComponentsInParent<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            for (Transform t = transformValue; t != null; t = t.parent)
            {
                t.gameObject.Collect(list, includeInactive, false);
            }
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive, bool self)
        {
            if (!self && !includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    list.Add(found);
                }
            }
        }

        void CollectChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeSelfValue)
            {
                return;
            }
            Collect(list, true, true);
            foreach (Transform child in transformValue.children)
            {
                child.gameObject.CollectChildren(list, includeInactive);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.Live())
            {
                // Only the object's own name is compared, so a path such as "Parent/Child" never
                // matches in this stub. Unity follows such a path down the hierarchy.
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
