// Stand-in for the Unity engine (UnityEngine objects, components, behaviours): not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; } = "";

        internal static bool Alive(Object o) => !(o is null) && !o.destroyed;
        internal virtual Object CloneObject() => (Object)MemberwiseClone();
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj, float t = 0f) => EngineHost.ScheduleDestroy(obj, t);

        /// <summary>
        /// Marks the root of the target's hierarchy, unlike Unity, which applies DontDestroyOnLoad
        /// only to root objects and warns when the target is a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!(go is null)) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)EngineHost.Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)EngineHost.Clone(original, null, false, Tuple.Create(position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, false, Tuple.Create(position, rotation));

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static Object FindObjectOfType(Type type, bool includeInactive = false) => FindObjectsOfType(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type, bool includeInactive = false)
        {
            var list = new List<Object>();
            foreach (GameObject go in EngineHost.objects)
            {
                if (go.destroyed || EngineHost.IsAsset(go) || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                list.AddRange(go.components.FindAll(type.IsInstanceOfType));
            }
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keepOnLoad, asset, destroying;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            this.components.Add(transform);
            EngineHost.objects.Add(this);
            Array.ForEach(components, t => AddComponent(t));
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            EngineHost.RefreshTree(this);
        }

        public bool CompareTag(string t) => tag == t;
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            EngineHost.Refresh(c);
            return c;
        }

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            go.transform.children.ForEach(child => Collect(child.gameObject, includeInactive, list));
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transform; !(t is null); t = t.parentT)
            {
                T found = t.gameObject.GetComponent<T>();
                if ((includeInactive || t.gameObject.activeInHierarchy) && found != null) return found;
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            EngineHost.SendMessage(this, methodName, value, options);
        }
    }

    public class Component : Object
    {
        internal bool awoken, live, started, destroying;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject is null ? "" : gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            EngineHost.SendMessage(gameObject, methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    EngineHost.Refresh(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => EngineHost.StopCoroutines(c => ReferenceEquals(c.owner, this) && c.routine == routine);
        public void StopCoroutine(Coroutine routine) => EngineHost.StopCoroutines(c => c == routine);
        public void StopAllCoroutines() => EngineHost.StopCoroutines(c => ReferenceEquals(c.owner, this));
        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object wait;
        internal double until;
        internal int frame;
    }

    public sealed class WaitForSeconds(float seconds) : YieldInstruction
    {
        internal readonly float seconds = seconds;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        internal void Finish()
        {
            isDone = true;
        }
    }
}
