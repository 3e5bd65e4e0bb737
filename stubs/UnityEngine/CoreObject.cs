// Stand-in for Unity's UnityEngine object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return objName; }
        internal virtual void SetName(string value) { objName = value; }

        internal static bool IsDead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsDead(a);
            bool bn = IsDead(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (other as Object);
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsDead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            return (T)Core.Instantiate(original);
        }

        internal Object CloneLeaf()
        {
            Object copy = (Object)MemberwiseClone();
            copy.name = name + "(Clone)";
            return copy;
        }

        // Removal happens at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (IsDead(obj)) return;
            Core.QueueDestroy(obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal RectTransform rect;
        internal bool selfActive = true;
        string objTag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Core.RegisterRoot(this);
            // Every object gets a RectTransform as its transform here; a GameObject made in Unity
            // gets a plain Transform.
            rect = (RectTransform)Core.Construct(this, typeof(RectTransform));
            components.Add(rect);
        }

        public Transform transform { get { return rect; } }

        public string tag
        {
            get { return objTag; }
            // Any string is taken as a tag here and null becomes Untagged; Unity throws when the
            // tag is not defined in the project.
            set { objTag = value ?? "Untagged"; }
        }

        public bool activeSelf { get { return selfActive; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !selfActive) return false;
                Transform p = rect.parentT;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || value == selfActive) return;
            bool was = activeInHierarchy;
            selfActive = value;
            Core.ActivityChanged(this, was);
        }

        public T GetComponent<T>()
        {
            if (destroyed) return default(T);
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed) return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            if (destroyed) return null;
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            if (!destroyed)
            {
                foreach (Component c in components)
                {
                    if (c is T && !c.destroyed) found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        // Depth first: the object itself, then its children; only active objects unless asked.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (destroyed) return default(T);
            if (includeInactive || activeInHierarchy)
            {
                T own = GetComponent<T>();
                if (own != null) return own;
            }
            foreach (Transform child in rect.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            return Core.AddComponent(this, componentType);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;
        internal bool enabledCalled;
        internal bool started;

        public Component()
        {
            owner = Core.constructingFor;
        }

        internal override string GetName() { return owner != null ? owner.name : base.GetName(); }
        internal override void SetName(string value)
        {
            if (owner != null) owner.name = value;
            else base.SetName(value);
        }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }

        internal virtual bool EnabledSelf { get { return true; } }

        // Called on a fresh copy made by Instantiate; remap turns references to objects inside
        // the copied hierarchy into references to their copies.
        internal virtual void CopyFrom(Component source, Func<object, object> remap)
        {
            Core.CopyFields(source, this, remap);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (value == enabledFlag) return;
                enabledFlag = value;
                Core.EnabledChanged(this);
            }
        }

        internal override bool EnabledSelf { get { return enabledFlag; } }

        public bool isActiveAndEnabled { get { return enabledFlag && owner != null && owner.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException("routine");
            if (destroyed || !owner.activeInHierarchy)
            {
                // Printed as a plain console line; Unity reports this message as an error.
                Console.WriteLine("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Core.StartCoroutine(this, routine, null);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) Core.StopCoroutine(routine);
        }

        public void Invoke(string methodName, float time)
        {
            Core.AddInvoke(this, methodName, time);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Coroutine parent;           // set when started by a nested IEnumerator yield
        internal Coroutine waitingFor;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal int waitFrame;
        internal double waitUntil;
        internal bool done;

        internal Coroutine()
        {
        }
    }
}
