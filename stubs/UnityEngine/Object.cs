// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour): Unity is not on these machines. Only the members the game, the host and the
// tests call, with Unity's behaviour where the game depends on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;
        internal bool pendingDestroy;

        internal virtual bool IsGone { get { return destroyed; } }

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.IsGone;
            bool bNull = (object)b == null || b.IsGone;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && IsGone);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The original is cast to GameObject, so passing a component throws here, while Unity can
        /// clone components too. Only the object's own components are copied; Unity also clones the
        /// child objects.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                copy.Attach(c.CopyTo(copy));
            }
            foreach (MonoBehaviour b in copy.components.OfType<MonoBehaviour>().ToList())
            {
                b.Awaken();
            }
            return copy;
        }

        /// <summary>The object is removed at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            obj.pendingDestroy = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool inLevel;

        /// <summary>A new object is in the current level.</summary>
        public GameObject(string name) : this(name, true)
        {
        }

        GameObject(string name, bool inLevel)
        {
            this.name = name;
            this.inLevel = inLevel;
            transform = new Transform();
            Attach(transform);
            if (inLevel)
            {
                Engine.objects.Add(this);
            }
        }

        /// <summary>Stand-in only: a prefab template, which is not in the level and never updates.</summary>
        public static GameObject Template(string name)
        {
            return new GameObject(name, false);
        }

        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            if (c is MonoBehaviour b)
            {
                b.Awaken();
            }
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        /// <summary>Calls the method on every behaviour that has it; logs an error when none has.</summary>
        public void SendMessage(string methodName)
        {
            bool found = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                found |= b.Call(methodName);
            }
            if (!found)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>The active object of that name in the level, or null.</summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && !o.IsGone);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        internal override bool IsGone { get { return destroyed || (object)gameObject == null || gameObject.IsGone; } }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>() where T : class
        {
            return gameObject.components.OfType<T>().ToArray();
        }

        /// <summary>A copy of this component, field by field, for an instantiated object.</summary>
        internal virtual Component CopyTo(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal void Awaken()
        {
            if (!awoken && gameObject.inLevel && gameObject.activeInHierarchy)
            {
                awoken = true;
                Call("Awake");
            }
        }

        internal override Component CopyTo(GameObject owner)
        {
            MonoBehaviour b = (MonoBehaviour)base.CopyTo(owner);
            b.awoken = false;
            b.started = false;
            return b;
        }

        /// <summary>Finds a message method by name, most derived class first, public or private.</summary>
        internal bool Call(string method, params object[] args)
        {
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (m != null && m.GetParameters().Length == args.Length)
                {
                    m.Invoke(this, args);
                    return true;
                }
            }
            return false;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine, frame = Engine.frame };
            if (c.Step())
            {
                Engine.coroutines.Add(c);
            }
            return c;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
        public Transform parent;

        /// <summary>World position: the parent's plus the local one.</summary>
        public Vector3 position
        {
            // Only positions are added, so the parent's rotation and scale have no effect here,
            // unlike Unity.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void Translate(Vector3 translation)
        {
            // The step is added straight to the local position, ignoring rotation, while Unity's
            // default Space.Self moves along the object's own axes.
            localPosition = localPosition + translation;
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }
    }
}
