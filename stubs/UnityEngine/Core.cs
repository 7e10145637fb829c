// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform, coroutines and the serialization attributes): a working replacement
// that keeps Unity's rules (Unity's null, active state, lifecycle messages called by name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";
        static int nextId;
        readonly int id = ++nextId;

        public virtual string name { get { return _name; } set { _name = value; } }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && IsNull(this); }
        public override int GetHashCode() { return id; }

        public static void Destroy(Object o) { Engine.Destroy(o, 0); }
        public static void Destroy(Object o, float t) { Engine.Destroy(o, t); }
        public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }
        /// <summary>
        /// Does nothing here; Unity keeps the object alive through scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, rotation, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            Object copy = Engine.Instantiate(original, parent, true);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            Engine.Refresh(t);
            return copy;
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type)
        {
            // Only components are searched, so asking for GameObject returns an empty array here,
            // while Unity's FindObjectsOfType returns the active GameObjects.
            return Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(type.IsInstanceOfType).ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform _transform;
        internal bool activeSelfValue = true;
        internal bool isAsset;
        /// <summary>
        /// Any string can be assigned here; Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            _transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            _transform.Attach(this);
            components.Add(_transform);
            Engine.AddRoot(this);
            foreach (Type t in types)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return activeSelfValue && !destroyed && (_transform.parent == null ? !isAsset : _transform.parent.gameObject.activeInHierarchy); }
        }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            activeSelfValue = value;
            Engine.Refresh(_transform);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(_transform is RectTransform)) return Engine.ToRectTransform(this);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (!Engine.Loading && activeInHierarchy && c is MonoBehaviour m) Engine.Sync(m);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Engine.Tree(_transform).Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
                received |= Engine.Call(m, method, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        public static GameObject Find(string path)
        {
            string[] parts = path.TrimStart('/').Split('/');
            foreach (GameObject root in Engine.Roots())
            {
                IEnumerable<Transform> starts = path.StartsWith("/") ? new[] { root.transform } : Engine.Tree(root.transform);
                foreach (Transform start in starts)
                {
                    if (start.name != parts[0]) continue;
                    Transform t = parts.Length == 1 ? start : start.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        /// <summary>
        /// Tags are compared as plain strings, so a tag that is not defined gives an empty array
        /// here, and null from FindWithTag, unlike Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        GameObject _gameObject;
        internal void Attach(GameObject g) { _gameObject = g; }
        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
        public bool CompareTag(string t) { return _gameObject.tag == t; }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string method) { _gameObject.SendMessage(method); }
        public void SendMessage(string method, object value) { _gameObject.SendMessage(method, value); }
        public void SendMessage(string method, object value, SendMessageOptions options) { _gameObject.SendMessage(method, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                if (this is MonoBehaviour m && m.awakened) Engine.Sync(m);
            }
        }
        public bool isActiveAndEnabled { get { return enabledValue && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakened, started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }
        public Coroutine StartCoroutine(string method, object value)
        {
            var mi = Engine.FindMethod(GetType(), method, value == null ? 0 : 1);
            if (mi == null) { Debug.LogError("Coroutine '" + method + "' couldn't be started!"); return null; }
            return Engine.StartCoroutine(this, (IEnumerator)mi.Invoke(this, value == null ? null : new[] { value }), method);
        }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string method) { Engine.StopCoroutines(this, c => c.method == method); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal object waiting;
        internal float waitStart;
        internal int waitFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            if (_parent != null) _parent.children.Remove(this); else Engine.RemoveRoot(gameObject);
            _parent = p;
            if (p != null) p.children.Add(this); else Engine.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (Engine.Loading) return;
            bool now = gameObject.activeInHierarchy;
            if (was != now) Engine.Refresh(this);
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
        public Transform Find(string path)
        {
            if (path.StartsWith("/"))
            {
                GameObject root = Engine.Roots().FirstOrDefault(g => g.name == path.Split('/')[1]);
                return root == null || path.Count(ch => ch == '/') == 1 ? root?.transform : root.transform.Find(path.Substring(path.IndexOf('/', 1) + 1));
            }
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }

        public Vector3 lossyScale
        {
            // Scales multiply axis by axis and ignore rotation. For example, under a parent scaled
            // (2,1,1), a child turned 90 degrees about z gets (2,1,1) here, while Unity reports
            // about (1,2,1). position, TransformPoint and SetParent all build on this value.
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }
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
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public void Translate(Vector3 v) { Translate(v, Space.Self); }
        public void Translate(Vector3 v, Space space) { position += space == Space.Self ? rotation * v : v; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(Vector3 euler, Space space)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (space == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }
    }

    public enum Space { World, Self }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// anchorMin and anchorMax start at (0,0) here, whereas a new Unity RectTransform starts
        /// both at (0.5,0.5).
        /// </summary>
        public Vector2 anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// The rect is built from sizeDelta and pivot alone, but Unity adds the parent's size times
        /// (anchorMax - anchorMin) to the width and height. For example, sizeDelta (100,100) with
        /// pivot (0.5,0.5) gives a rect from (-50,-50), 100 by 100, and this matches Unity only
        /// when the anchors coincide.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tip) { } }
    /// <summary>
    /// The attribute records nothing, so AddComponent here never adds the required component,
    /// unlike Unity, which adds it alongside.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
}
