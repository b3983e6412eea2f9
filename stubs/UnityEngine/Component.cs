// Stand-in for Unity's components: Component, Behaviour, MonoBehaviour (coroutines, Invoke) and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; private set; }
        internal void Attach(GameObject aObject) { gameObject = aObject; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type aType) { return gameObject.GetComponent(aType); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool aIncludeInactive = false) { return gameObject.GetComponentInChildren<T>(aIncludeInactive); }
        public void SendMessage(string aMethod, object aValue = null) { gameObject.SendMessage(aMethod, aValue); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, started;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (awoken && !destroyed && gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Engine.Invocation> invokes = new List<Engine.Invocation>();

        public Coroutine StartCoroutine(IEnumerator aRoutine)
        {
            var c = new Coroutine(this, aRoutine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }
        public Coroutine StartCoroutine(string aMethod)
        {
            return StartCoroutine((IEnumerator)Engine.Call(this, aMethod));
        }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToList()) c.Stop(); }

        public void Invoke(string aMethod, float aTime) { invokes.Add(new Engine.Invocation { method = aMethod, due = Time.time + aTime, repeat = -1 }); }
        public void InvokeRepeating(string aMethod, float aTime, float aRate) { invokes.Add(new Engine.Invocation { method = aMethod, due = Time.time + aTime, repeat = aRate }); }
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object waitingOn;
        internal float resumeAt;
        internal int lastFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour aOwner, IEnumerator aRoutine) { owner = aOwner; routine = aRoutine; }

        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        internal bool Ready()
        {
            if (done || lastFrame == Time.frameCount) return false;
            switch (waitingOn)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= resumeAt - 1e-5f;
                case WaitWhile w: return !w.predicate();
                case Coroutine c: return c.done;
                default: return true;
            }
        }

        internal void Advance()
        {
            lastFrame = Time.frameCount;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { Stop(); return; }
            waitingOn = routine.Current;
            if (waitingOn is IEnumerator nested) waitingOn = owner.StartCoroutine(nested);
            if (waitingOn is WaitForSeconds w) resumeAt = Time.time + w.seconds;
        }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float aSeconds) { seconds = aSeconds; } }
    /// <summary>
    /// Unity's WaitWhile derives from CustomYieldInstruction; here it is a plain YieldInstruction
    /// whose predicate Coroutine.Ready checks once a frame.
    /// </summary>
    public sealed class WaitWhile : YieldInstruction { internal Func<bool> predicate; public WaitWhile(Func<bool> aPredicate) { predicate = aPredicate; } }


    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        readonly List<Transform> _children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal List<Transform> Children() { return _children; }
        public int childCount { get { return _children.Count; } }
        public Transform GetChild(int aIndex) { return _children[aIndex]; }
        public IEnumerator GetEnumerator() { return _children.ToList().GetEnumerator(); }
        public Transform root { get { return _parent == null ? this : _parent.root; } }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public void SetParent(Transform aParent) { SetParent(aParent, true); }
        public void SetParent(Transform aParent, bool aWorldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            if (_parent != null) _parent._children.Remove(this);
            _parent = aParent;
            if (_parent != null) _parent._children.Add(this);
            // Only position and rotation are put back, so localScale is kept and the world scale
            // changes under a scaled parent; Unity also adjusts localScale to keep the world scale
            // as near as it can.
            if (aWorldPositionStays) { position = pos; rotation = rot; }
            if (was != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !was);
        }

        public Transform Find(string aPath)
        {
            Transform t = this;
            foreach (var part in aPath.Split('/'))
            {
                t = t._children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        /// <summary>
        /// Scales by lossyScale, then rotates, then moves; this agrees with Unity's
        /// localToWorldMatrix except where a non-uniformly scaled parent has a rotated child, where
        /// Unity's matrix shears and this does not.
        /// </summary>
        public Vector3 TransformPoint(Vector3 aPoint) { return position + rotation * Vector3.Scale(lossyScale, aPoint); }
        public Vector3 InverseTransformPoint(Vector3 aPoint)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (aPoint - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }
        public void RotateAround(Vector3 aPoint, Vector3 aAxis, float aAngle)
        {
            var q = Quaternion.AngleAxis(aAngle, aAxis);
            position = aPoint + q * (position - aPoint);
            rotation = q * rotation;
        }
        public void LookAt(Transform aTarget) { LookAt(aTarget.position); }
        public void LookAt(Vector3 aPoint)
        {
            var d = aPoint - position;
            if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d);
        }
    }
}
