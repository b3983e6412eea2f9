// Stand-in for Unity's player loop: the life cycle, frames, Instantiate, Destroy and scene loading. No rendering.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the engine does for the host program and the tests: frames, posted work, scenes and prefabs.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly ConcurrentQueue<Action> _posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static int _building;
        static string _sceneToLoad;
        internal static string activeScene = "";

        internal class Invocation { public string method; public float due; public float repeat; }

        public static void RegisterScene(string aName, Action aBuilder) { _scenes[aName] = aBuilder; }
        public static void RegisterResource(string aName, Object aAsset) { resources[aName] = aAsset; }
        public static void RunOnMainThread(Action aAction) { _posted.Enqueue(aAction); }

        public static GameObject MakePrefab(GameObject aObject)
        {
            aObject.asset = true;
            return aObject;
        }

        /// <summary>Destroys every object and forgets queued work: a fresh engine for the next test.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) Kill(go, false);
            objects.Clear();
            _destroyQueue.Clear();
            while (_posted.TryDequeue(out _)) { }
            resources.Clear();
            _sceneToLoad = null;
            activeScene = "";
            Time.time = 0; Time.frameCount = 0; Time.deltaTime = 0;
            Input.Clear();
        }

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !g.transform.root.gameObject.asset).ToList(); }

        /// <summary>Runs one frame of aDeltaTime seconds.</summary>
        public static void Step(float aDeltaTime)
        {
            Time.deltaTime = aDeltaTime;
            Time.time += aDeltaTime;
            Time.frameCount++;
            int n = _posted.Count;
            for (int i = 0; i < n && _posted.TryDequeue(out var action); i++) Guard(action);

            // Start for every behaviour before its first Update, those made during Start too.
            List<Behaviour> live, starting;
            while ((starting = (live = Behaviours().ToList()).Where(b => !b.started && b.isActiveAndEnabled).ToList()).Count > 0)
                foreach (var b in starting) if (!b.started && b.isActiveAndEnabled) { b.started = true; StartOf(b); }
            foreach (var b in live) if (b.isActiveAndEnabled && b.started) Call(b, "Update");
            foreach (var m in live.OfType<MonoBehaviour>()) RunInvokes(m);
            foreach (var m in live.OfType<MonoBehaviour>())
                foreach (var c in m.coroutines.ToList())
                    if (!m.destroyed && c.Ready()) c.Advance();
            foreach (var a in SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Animation>().ToList())
                if (a.isActiveAndEnabled) a.Tick(aDeltaTime);
            foreach (var b in live) if (b.isActiveAndEnabled && b.started) Call(b, "LateUpdate");

            foreach (var d in _destroyQueue.Where(d => d.Value <= Time.time + 1e-5f).ToList())
            {
                _destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
            Input.EndFrame();
            if (_sceneToLoad != null)
            {
                string scene = _sceneToLoad;
                _sceneToLoad = null;
                LoadNow(scene);
            }
        }

        static IEnumerable<Behaviour> Behaviours()
        {
            return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.awoken);
        }

        static void StartOf(Behaviour aBehaviour)
        {
            var result = Call(aBehaviour, "Start");
            if (result is IEnumerator routine && aBehaviour is MonoBehaviour m) m.StartCoroutine(routine);
        }

        static void RunInvokes(MonoBehaviour aBehaviour)
        {
            foreach (var i in aBehaviour.invokes.ToList())
            {
                if (aBehaviour.destroyed || Time.time < i.due - 1e-5f) continue;
                if (i.repeat < 0) aBehaviour.invokes.Remove(i); else i.due += Math.Max(i.repeat, 1e-4f);
                Call(aBehaviour, i.method);
            }
        }

        internal static void RequestScene(string aName) { _sceneToLoad = aName; }

        static void LoadNow(string aName)
        {
            // The current scene's root objects are destroyed before the builder lookup, so an
            // unregistered name still empties the scene; Unity instead logs its error and leaves
            // the current scene loaded.
            foreach (var go in SceneObjects().Where(g => g.transform.parent == null && !g.keep)) DestroyNow(go);
            if (!_scenes.TryGetValue(aName, out var builder)) { Debug.LogError("Scene '" + aName + "' couldn't be loaded: no builder is registered for it."); return; }
            activeScene = aName;
            var before = new HashSet<GameObject>(objects);
            _building++;
            try { builder(); }
            finally { _building--; }
            foreach (var go in objects.Where(g => !before.Contains(g) && g.transform.parent == null).ToList()) Awaken(go);
        }

        internal static void ComponentAdded(Component aComponent)
        {
            var go = aComponent.gameObject;
            if (aComponent is Behaviour b && _building == 0 && !go.transform.root.gameObject.asset && go.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour aBehaviour)
        {
            if (!aBehaviour.awoken)
            {
                aBehaviour.awoken = true;
                Call(aBehaviour, "Awake");
            }
            if (aBehaviour.enabled && !aBehaviour.destroyed && aBehaviour.gameObject.activeInHierarchy) Call(aBehaviour, "OnEnable");
        }

        /// <summary>Awake and OnEnable for every active behaviour below aObject that has not had them.</summary>
        internal static void Awaken(GameObject aObject)
        {
            if (_building > 0 || aObject.destroyed || !aObject.activeInHierarchy || aObject.transform.root.gameObject.asset) return;
            foreach (var b in aObject.components.OfType<Behaviour>().ToList()) if (!b.awoken) Wake(b);
            foreach (var child in aObject.transform.Children().ToList()) Awaken(child.gameObject);
        }

        internal static void ActivationChanged(GameObject aObject, bool aNowActive)
        {
            if (_building > 0 || aObject.transform.root.gameObject.asset) return;
            if (aNowActive)
            {
                foreach (var b in aObject.components.OfType<Behaviour>().ToList()) Wake(b);
            }
            else
            {
                foreach (var b in aObject.components.OfType<Behaviour>().ToList())
                {
                    if (b.awoken && b.enabled) Call(b, "OnDisable");
                    if (b is MonoBehaviour m) m.StopAllCoroutines();
                }
            }
            foreach (var child in aObject.transform.Children().ToList())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, aNowActive);
        }

        internal static void Destroy(Object aObject, float aDelay)
        {
            if (ReferenceEquals(aObject, null)) return;
            _destroyQueue.Add(new KeyValuePair<Object, float>(aObject, Time.time + aDelay));
        }

        internal static void DestroyNow(Object aObject)
        {
            if (ReferenceEquals(aObject, null) || aObject.destroyed) return;
            // A Transform reaches the final branch and is only marked destroyed, while its
            // GameObject and the other components stay; Unity refuses to destroy a Transform and
            // logs an error instead.
            if (aObject is GameObject go)
            {
                go.transform.SetParent(null, true);
                Kill(go, true);
            }
            else if (aObject is Component c && !(c is Transform))
            {
                KillComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else aObject.destroyed = true;
        }

        static void Kill(GameObject aObject, bool aCallbacks)
        {
            bool active = aObject.activeInHierarchy;
            foreach (var c in aObject.components.ToList()) if (aCallbacks) KillComponent(c, active); else c.destroyed = true;
            foreach (var child in aObject.transform.Children().ToList()) Kill(child.gameObject, aCallbacks);
            aObject.destroyed = true;
            objects.Remove(aObject);
        }

        static void KillComponent(Component aComponent, bool aActive)
        {
            if (aComponent is Behaviour b && b.awoken)
            {
                if (aActive && b.enabled) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            if (aComponent is MonoBehaviour m) { m.StopAllCoroutines(); m.invokes.Clear(); }
            aComponent.destroyed = true;
        }

        static MethodInfo Method(Type aType, string aName)
        {
            if (!_methods.TryGetValue(aType, out var byName)) _methods[aType] = byName = new Dictionary<string, MethodInfo>();
            if (!byName.TryGetValue(aName, out var method))
            {
                for (var t = aType; t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == aName);
                byName[aName] = method;
            }
            return method;
        }

        /// <summary>Calls the method of that name on aTarget if it has one; an exception is logged, as Unity does.</summary>
        internal static object Call(object aTarget, string aName, params object[] aArgs)
        {
            var method = Method(aTarget.GetType(), aName);
            if (method == null) return null;
            var parameters = method.GetParameters();
            var args = parameters.Select((p, i) => i < aArgs.Length ? aArgs[i] : (p.HasDefaultValue ? p.DefaultValue : null)).ToArray();
            try { return method.Invoke(aTarget, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static void SendMessage(GameObject aObject, string aName, object[] aArgs)
        {
            // Every MonoBehaviour gets the call, even on an inactive object, and a name no
            // component has is dropped silently; Unity skips inactive objects and, with its
            // default options, logs an error when no receiver exists.
            foreach (var m in aObject.components.OfType<MonoBehaviour>().ToList()) Call(m, aName, aArgs);
        }

        /// <summary>Runs aAction as Unity runs a script's code: an exception is logged and the game goes on.</summary>
        public static void Guard(Action aAction)
        {
            try { aAction(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Instantiate: copies the hierarchy with its components' serialized fields; references into the copied
        // hierarchy point at the copy.
        internal static Object Clone(Object aOriginal, Transform aParent, Vector3? aPosition, Quaternion? aRotation)
        {
            if (ReferenceEquals(aOriginal, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = aOriginal as GameObject ?? ((Component)aOriginal).gameObject;
            var map = new Dictionary<Object, Object>();
            _building++;
            GameObject copy;
            try
            {
                copy = CopyHierarchy(source, map);
                foreach (var pair in map.ToList()) if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            finally { _building--; }
            copy.name = source.name + "(Clone)";
            if (aParent != null) copy.transform.SetParent(aParent, aPosition.HasValue);
            if (aPosition.HasValue) { copy.transform.position = aPosition.Value; copy.transform.rotation = aRotation.Value; }
            else if (aParent == null) { copy.transform.localPosition = source.transform.position; copy.transform.localRotation = source.transform.rotation; }
            Awaken(copy);
            return aOriginal is GameObject ? copy : map[aOriginal];
        }

        static GameObject CopyHierarchy(GameObject aSource, Dictionary<Object, Object> aMap)
        {
            var copy = new GameObject(aSource.name) { tag = aSource.tag, layer = aSource.layer };
            copy.SetActiveSilently(aSource.activeSelf);
            aMap[aSource] = copy;
            aMap[aSource.transform] = copy.transform;
            copy.transform.localPosition = aSource.transform.localPosition;
            copy.transform.localRotation = aSource.transform.localRotation;
            copy.transform.localScale = aSource.transform.localScale;
            foreach (var c in aSource.components)
            {
                if (c is Transform) continue;
                var made = (Component)Activator.CreateInstance(c.GetType());
                made.Attach(copy);
                copy.components.Add(made);
                aMap[c] = made;
            }
            foreach (var child in aSource.transform.Children()) CopyHierarchy(child.gameObject, aMap).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(Component aFrom, Component aTo, Dictionary<Object, Object> aMap)
        {
            bool engineType = aFrom.GetType().Assembly == typeof(Engine).Assembly;
            for (var t = aFrom.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !engineType) continue;
                    if (t == typeof(Behaviour) && f.Name != "_enabled") continue;
                    if (t == typeof(MonoBehaviour)) continue;
                    // Only public fields of user scripts are copied. Private fields marked
                    // [SerializeField], which Unity's Instantiate copies, keep whatever the new
                    // instance got from its constructor and field initializers.
                    bool serialized = engineType || f.IsPublic;
                    if (!serialized || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    f.SetValue(aTo, CopyValue(f.GetValue(aFrom), aMap));
                }
            }
        }

        static object CopyValue(object aValue, Dictionary<Object, Object> aMap)
        {
            if (aValue is Object o) return aMap.TryGetValue(o, out var mapped) ? mapped : o;
            if (aValue is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), aMap), i);
                return copy;
            }
            if (aValue is IList list && aValue.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(aValue.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, aMap));
                return copy;
            }
            // Any other reference, such as an instance of a [Serializable] class, is shared by
            // original and copy. Unity's Instantiate gives the copy its own instance; here only
            // Object references, arrays and generic lists are rebuilt.
            return aValue;
        }
    }
}
