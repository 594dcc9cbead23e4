// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform,
// RectTransform, Behaviour and MonoBehaviour with its coroutines. Not the engine: the
// frames, scenes and coroutine stepping live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string myName;

        public virtual string name { get { return myName; } set { myName = value; } }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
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

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }

        public static void Destroy(Object obj)
        {
            // Takes effect at once, so the object equals null before this call returns, whereas
            // Unity destroys at the end of the current update loop. A destroyed component is only
            // flagged and stays in its GameObject's list.
            GameObject go = obj as GameObject;
            if (go == null)
            {
                obj.destroyed = true;
                return;
            }
            if (go.transform.parent != null)
            {
                go.transform.parent.children.Remove(go.transform);
            }
            else
            {
                Engine.Roots.Remove(go);
            }
            go.MarkDestroyed();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            while (go.transform.parent != null)
            {
                go = go.transform.parent.gameObject;
            }
            go.keepOnLoad = true;
        }

        // A deep copy of the object's GameObject, its children and components; references
        // that pointed inside the original point inside the copy.
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneTree(map, null);
            foreach (Object made in map.Values)
            {
                Component c = made as Component;
                if (c != null && !(c is Transform))
                {
                    Remap(c, map);
                }
            }
            Engine.Awaken(copy);
            return (T)map[original];
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            // Only fields that hold an Object directly are remapped. References inside lists or
            // arrays still point at the original, while Unity remaps those too.
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Object value = f.GetValue(c) as Object;
                    Object mapped;
                    if ((object)value != null && map.TryGetValue(value, out mapped))
                    {
                        f.SetValue(c, mapped);
                    }
                }
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        bool active = true;

        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, where a new GameObject in Unity has a plain
            // Transform.
            transform = (Transform)AddComponent(new RectTransform());
            Engine.Roots.Add(this);
        }

        GameObject()
        {
        }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
            Engine.Awaken(this);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                T found = c as T;
                if (found != null && !c.destroyed)
                {
                    return found;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = (T)AddComponent(new T());
            Engine.Awaken(this);
            return c;
        }

        Component AddComponent(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        // The first active object of that name, searched through every scene object.
        public static GameObject Find(string name)
        {
            // The whole name is compared, so a path with slashes never matches, unlike Unity's
            // Find, which follows such a path down the hierarchy.
            foreach (GameObject go in Engine.AllObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.MarkDestroyed();
            }
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map, Transform parent)
        {
            GameObject copy = new GameObject();
            copy.name = parent == null ? name + "(Clone)" : name;
            copy.active = active;
            map[this] = copy;
            foreach (Component c in components)
            {
                Component made = copy.AddComponent(c.CloneFor(copy));
                map[c] = made;
            }
            copy.transform = (Transform)map[transform];
            copy.transform.parentTransform = parent;
            if (parent == null)
            {
                Engine.Roots.Add(copy);
            }
            else
            {
                parent.children.Add(copy.transform);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(map, copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component CloneFor(GameObject owner)
        {
            // MemberwiseClone copies every field, private and non-serialized ones too, and shares
            // any list or array with the original. Unity's Instantiate copies only serialized
            // fields and gives the copy its own lists.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                else
                {
                    Engine.Roots.Remove(gameObject);
                }
                // Local position, scale and rotation stay as they were. Unity's parent setter
                // keeps the world position instead and changes the local values.
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                else
                {
                    Engine.Roots.Add(gameObject);
                }
                Engine.Awaken(gameObject);
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform FindChild(string name)
        {
            foreach (Transform child in children)
            {
                if (child.name == name)
                {
                    return child;
                }
            }
            return null;
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Insert(Math.Max(0, Math.Min(index, parentTransform.children.Count)), this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        internal override Component CloneFor(GameObject owner)
        {
            Transform copy = (Transform)base.CloneFor(owner);
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public sealed class Coroutine
    {
        internal IEnumerator body;
        internal string name;
        internal string method;
        internal object waitingOn;
        internal double resumeAt;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> routines = new List<Coroutine>();
        internal bool awoken;
        internal bool started;

        // Runs the routine at once up to its first yield, then once a frame as its yields allow.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartRoutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            // A name with no matching method throws a NullReferenceException here, where Unity
            // logs an error instead.
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return Engine.StartRoutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in routines)
            {
                if (c.name == methodName)
                {
                    c.done = true;
                }
            }
        }

        internal override Component CloneFor(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.CloneFor(owner);
            copy.routines = new List<Coroutine>();
            copy.awoken = false;
            copy.started = false;
            return copy;
        }
    }
}
