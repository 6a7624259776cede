// Stand-in for the Unity engine's player loop (host side, scenes, lifecycle, coroutines): not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal sealed class InvokeItem
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<InvokeItem> invokes = new List<InvokeItem>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static string activeScene = "";
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Tuple<Object, double>> doomed = new List<Tuple<Object, double>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
        static string pendingScene;
        static AsyncOperation pendingOp;
        static bool quiet;

        // Exceptions thrown by OnDisable/OnDestroy while wiping the world are ignored.
        public static void Reset()
        {
            quiet = true;
            try
            {
                for (int pass = 0; pass < 5 && objects.Count > 0; pass++)
                {
                    foreach (GameObject go in objects.ToArray())
                    {
                        if (go.transform.parentT is null) DestroyGameObject(go);
                    }
                }
            }
            finally
            {
                quiet = false;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            doomed.Clear();
            scenes.Clear();
            resources.Clear();
            pendingScene = null;
            pendingOp = null;
            activeScene = "";
            Time.Reset();
            PlayerPrefs.Forget();
            GUI.lastLabel = null;
            RenderSettings.skybox = null;
            Application.ResetState();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterResource(string path, Object asset) => resources[path] = asset;

        public static GameObject MakePrefab(GameObject go)
        {
            go.transform.Attach(null);
            go.asset = true;
            RefreshTree(go);
            return go;
        }

        /// <summary>
        /// Each frame advances a fixed 1/30 s, unlike Unity's measured frame time: Run(0.5f) runs
        /// Math.Round(15) = 15 frames, and anything under 1/60 s runs none.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds * 30f); i < n; i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// Unlike Unity's player loop, there is no FixedUpdate, LateUpdate or physics step, and
        /// OnGUI runs once per frame where Unity calls it once per GUI event.
        /// </summary>
        public static void Frame(float dt = 1f / 30)
        {
            Time.Advance(dt);
            if (pendingScene != null)
            {
                LoadPending();
                FlushDestroys();
            }
            List<MonoBehaviour> list = Behaviours();
            foreach (MonoBehaviour b in list)
            {
                if (!b.live || b.started) continue;
                b.started = true;
                Call(b, "Start");
            }
            CallAll(list, "Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && Ready(c)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            RunInvokes();
            CallAll(list, "OnGUI");
            FlushDestroys();
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.live) Call(b, "OnApplicationPause", paused);
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour b) list.Add(b);
                }
            }
            return list;
        }

        static void CallAll(List<MonoBehaviour> list, string method)
        {
            foreach (MonoBehaviour b in list)
            {
                if (b.live && b.started) Call(b, method);
            }
        }

        static MethodInfo Find(Type type, string name, int argc)
        {
            var key = Tuple.Create(type, name, argc);
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                    x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == argc);
            }
            return methods[key] = m;
        }

        internal static bool Call(Component target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null) return false;
            object result;
            try
            {
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (!quiet)
            {
                // A callback's exception is rethrown to whoever drove the call, such as Frame,
                // skipping the behaviours after it, while Unity logs it and goes on with the other
                // scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            catch (Exception) when (quiet)
            {
                return true;
            }
            if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            return true;
        }

        internal static void SendMessage(GameObject go, string method, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                found |= value == null ? Call(c, method) || Call(c, method, new object[] { null }) : Call(c, method, value) || Call(c, method);
            }
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        internal static bool IsAsset(GameObject go) => go.transform.root.gameObject.asset;

        static bool Active(Component c) => !c.destroying && !(c.gameObject is null) && !c.gameObject.destroying && c.gameObject.activeInHierarchy && !IsAsset(c.gameObject);

        // Awake once when the object is active (even if the behaviour is disabled), then OnEnable/OnDisable.
        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            if (!b.awoken && Active(b))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            bool want = Active(b) && b.enabled;
            if (want && !b.live)
            {
                b.live = true;
                Call(b, "OnEnable");
            }
            else if (!want && b.live)
            {
                b.live = false;
                if (!Active(b)) StopCoroutines(x => ReferenceEquals(x.owner, b));
                Call(b, "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            Array.ForEach(go.components.ToArray(), Refresh);
            Array.ForEach(go.transform.children.ToArray(), t => RefreshTree(t.gameObject));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.destroyed || owner.gameObject is null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match) => coroutines.ForEach(c => c.done |= match(c));

        // The wait's end time is kept in the coroutine, so one WaitForSeconds may serve many waits.
        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch
            {
                c.done = true;
                // The failing coroutine is ended and its exception thrown to the caller, whereas
                // Unity logs it and only stops that coroutine.
                throw;
            }
            if (!more || c.done)
            {
                c.done = true;
                return;
            }
            object y = c.routine.Current;
            c.wait = y;
            c.frame = Time.frameCount + 1;
            if (y is WaitForSeconds w) c.until = Time.now + w.seconds;
            else if (y is IEnumerator e) c.wait = StartCoroutine(c.owner, e);
        }

        static bool Ready(Coroutine c)
        {
            if (Time.frameCount < c.frame) return false;
            switch (c.wait)
            {
                case WaitForSeconds _:
                    return Time.now >= c.until;
                case Coroutine child:
                    return child.done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float rate)
        {
            invokes.Add(new InvokeItem { target = target, method = method, due = Time.now + delay, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (InvokeItem i in invokes.ToArray())
            {
                while (invokes.Contains(i) && Time.now >= i.due)
                {
                    if (i.rate > 0f) i.due += i.rate;
                    else invokes.Remove(i);
                    if (!Call(i.target, i.method)) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                }
            }
        }

        internal static AsyncOperation RequestScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            pendingScene = name;
            return pendingOp = new AsyncOperation();
        }

        static void LoadPending()
        {
            string name = pendingScene;
            AsyncOperation op = pendingOp;
            pendingScene = null;
            pendingOp = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parentT is null && !go.keepOnLoad && !go.asset) DestroyGameObject(go);
            }
            activeScene = name;
            scenes[name]();
            op?.Finish();
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!(obj is null)) doomed.Add(Tuple.Create(obj, Time.now + t));
        }

        static void FlushDestroys()
        {
            List<Tuple<Object, double>> due;
            while ((due = doomed.FindAll(d => d.Item2 <= Time.now)).Count > 0)
            {
                doomed.RemoveAll(d => d.Item2 <= Time.now);
                due.ForEach(d => DestroyNow(d.Item1));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform silently does nothing here, whereas Unity logs an error
            // saying to destroy the GameObject instead.
            if (!Object.Alive(obj) || obj is Transform) return;
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Component c && !c.destroying)
            {
                c.destroying = true;
                Refresh(c);
                if (c.awoken) Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                Kill(c);
            }
            else if (!(obj is Component))
            {
                obj.destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroying) return;
            var tree = new List<GameObject>();
            Gather(go, tree);
            tree.ForEach(g => g.destroying = true);
            RefreshTree(go);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c.awoken) Call(c, "OnDestroy");
                }
            }
            go.transform.Attach(null);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                objects.Remove(g);
                g.components.ForEach(Kill);
            }
        }

        static void Gather(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            go.transform.children.ForEach(t => Gather(t.gameObject, tree));
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            StopCoroutines(x => ReferenceEquals(x.owner, c));
            invokes.RemoveAll(i => ReferenceEquals(i.target, c));
        }

        // Deep copy of an object tree: every instance field below Component is copied, and references into
        // the copied tree (also inside arrays, List<> and Dictionary<,>) point at the copies.
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> pose)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                Object o = original.CloneObject();
                o.name = original.name + "(Clone)";
                return o;
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            copy.transform.Attach(parent);
            if (pose != null || worldPositionStays || parent is null)
            {
                copy.transform.position = pose?.Item1 ?? src.transform.position;
                copy.transform.rotation = pose?.Item2 ?? src.transform.rotation;
            }
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            }
            RefreshTree(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, isStatic = src.isStatic, active = src.active };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyLocal(src.transform);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
            {
                CopyTree(child.gameObject, map).transform.Attach(go.transform);
            }
            return go;
        }

        /// <summary>
        /// Copies every instance field, including private ones without SerializeField and
        /// auto-property backing fields, while Unity's Instantiate copies only serialized fields,
        /// so clones here keep runtime state that Unity's clones would not.
        /// </summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            Type type = v?.GetType();
            Type generic = type != null && type.IsGenericType ? type.GetGenericTypeDefinition() : null;
            switch (v)
            {
                case Object o:
                    return map.TryGetValue(o, out object m) ? m : o;
                case Array a when a.Rank == 1:
                    Array b = Array.CreateInstance(type.GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        b.SetValue(Remap(a.GetValue(i), map), i);
                    }
                    return b;
                case IList l when generic == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(type);
                    foreach (object x in l)
                    {
                        nl.Add(Remap(x, map));
                    }
                    return nl;
                // Dictionaries are copied too, though Unity's serializer skips Dictionary fields,
                // leaving them at their initial value in a clone.
                case IDictionary d when generic == typeof(Dictionary<,>):
                    var nd = (IDictionary)Activator.CreateInstance(type);
                    foreach (DictionaryEntry e in d)
                    {
                        nd[Remap(e.Key, map)] = Remap(e.Value, map);
                    }
                    return nd;
                default:
                    return v;
            }
        }
    }
}
