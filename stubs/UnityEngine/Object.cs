// Stand-in for Unity's engine core: Object with Unity's null, GameObject and the scene's objects. No rendering.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        internal readonly int id = ++_nextId;
        internal bool destroyed;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object aObject) { return ReferenceEquals(aObject, null) || aObject.destroyed; }
        public static bool operator ==(Object aLeft, Object aRight)
        {
            if (IsNull(aLeft) || IsNull(aRight)) return IsNull(aLeft) && IsNull(aRight);
            return ReferenceEquals(aLeft, aRight);
        }
        public static bool operator !=(Object aLeft, Object aRight) { return !(aLeft == aRight); }
        public static implicit operator bool(Object aObject) { return !IsNull(aObject); }
        public override bool Equals(object aOther) { return aOther is Object o ? this == o : aOther == null && destroyed; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T aOriginal) where T : Object { return (T)Engine.Clone(aOriginal, null, null, null); }
        public static T Instantiate<T>(T aOriginal, Transform aParent) where T : Object { return (T)Engine.Clone(aOriginal, aParent, null, null); }
        public static T Instantiate<T>(T aOriginal, Vector3 aPosition, Quaternion aRotation) where T : Object { return (T)Engine.Clone(aOriginal, null, aPosition, aRotation); }
        public static T Instantiate<T>(T aOriginal, Vector3 aPosition, Quaternion aRotation, Transform aParent) where T : Object { return (T)Engine.Clone(aOriginal, aParent, aPosition, aRotation); }

        public static void Destroy(Object aObject, float aDelay = 0f) { Engine.Destroy(aObject, aDelay); }
        public static void DontDestroyOnLoad(Object aObject)
        {
            var go = aObject as GameObject ?? (aObject as Component)?.gameObject;
            // For a child, this stub marks its root as kept; Unity applies DontDestroyOnLoad only
            // to root objects and logs a warning for a child.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T t) found.Add(t);
                foreach (var c in go.components) if (c is T ct) found.Add(ct);
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, keep;
        bool _active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string aName, params Type[] aComponents)
        {
            name = aName;
            transform = new Transform();
            transform.Attach(this);
            components.Add(transform);
            Engine.objects.Add(this);
            foreach (var t in aComponents) AddComponent(t);
        }

        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool aValue)
        {
            if (_active == aValue) return;
            bool was = activeInHierarchy;
            _active = aValue;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }
        internal void SetActiveSilently(bool aValue) { _active = aValue; }

        /// <summary>
        /// A tag that is not defined just compares false in this stub; Unity reports an error for a
        /// tag missing from its tag list.
        /// </summary>
        public bool CompareTag(string aTag) { return tag == aTag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type aType)
        {
            var c = (Component)Activator.CreateInstance(aType);
            c.Attach(this);
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type aType) { return components.FirstOrDefault(aType.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool aIncludeInactive = false) { return GetComponentsInChildren<T>(aIncludeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool aIncludeInactive = false)
        {
            var found = new List<T>();
            if (!aIncludeInactive && !activeInHierarchy) return found.ToArray();
            found.AddRange(components.OfType<T>());
            foreach (var child in transform.Children()) found.AddRange(child.gameObject.GetComponentsInChildren<T>(aIncludeInactive));
            return found.ToArray();
        }

        public void SendMessage(string aMethod, object aValue = null) { Engine.SendMessage(this, aMethod, aValue == null ? new object[0] : new[] { aValue }); }

        public static GameObject Find(string aName)
        {
            string[] parts = aName.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[0]) continue;
                if (parts.Length == 1) return go;
                var t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }
}
