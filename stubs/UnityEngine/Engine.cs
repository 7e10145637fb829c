// Stand-in for the Unity engine's player loop: loads a scene built in code, fills its null
// serialized references as a saved scene would hold them, and runs the lifecycle messages,
// coroutines, fixed steps and destruction frame by frame. Not a Unity type: the example drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives a scene built in code through frames. LoadScene runs the builder with Loading set, so
    /// no message fires. FillReferences then fills each null serialized field with a new child
    /// object, a found component, a placeholder asset or a fresh instance, and only after that does
    /// Refresh send Awake and OnEnable. Each Frame advances time and runs as many FixedUpdate and
    /// physics steps as fit in the elapsed time. It then sends Start, Update, resumes yield-null
    /// coroutines, sends LateUpdate, resumes end-of-frame coroutines and carries out due
    /// destructions. All state is static and shared between runs, so Reset clears it and puts each
    /// static field back to the value it held when Reset first ran.
    /// </summary>
    public static class Engine
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly HashSet<MonoBehaviour> enabledCalled = new HashSet<MonoBehaviour>();

        /// <summary>True while a scene is being built: no lifecycle message runs.</summary>
        public static bool Loading { get; private set; }
        public static bool QuitRequested { get; private set; }

        internal static void AddRoot(GameObject g) { if (!roots.Contains(g)) roots.Add(g); }
        internal static void RemoveRoot(GameObject g) { roots.Remove(g); }
        internal static IEnumerable<GameObject> Roots() { return roots.Where(r => !r.isAsset).ToList(); }
        internal static IEnumerable<Transform> Tree(Transform t) { yield return t; foreach (Transform c in t.children.ToList()) foreach (Transform d in Tree(c)) yield return d; }
        public static IEnumerable<GameObject> SceneObjects() { return Roots().SelectMany(r => Tree(r.transform)).Select(t => t.gameObject); }
        static IEnumerable<MonoBehaviour> Behaviours() { return SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }

        /// <summary>Builds the scene with <paramref name="build"/>, fills its null references, then wakes it.</summary>
        public static void LoadScene(Action build)
        {
            Loading = true;
            try
            {
                build();
                FillReferences(roots.ToList());
            }
            finally { Loading = false; }
            foreach (GameObject g in Roots()) Refresh(g.transform);
        }

        /// <summary>Makes a built object a prefab: an asset outside the scene.</summary>
        public static GameObject MakeAsset(GameObject g) { g.isAsset = true; return g; }

        /// <summary>Runs one frame of 1/60 s of real time.</summary>
        public static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.BeginFixed();
                foreach (MonoBehaviour m in Behaviours()) if (m.isActiveAndEnabled) Call(m, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.EndFixed();
            }
            // Start is sent here, after the fixed steps, so on a behaviour's first frame
            // FixedUpdate can run before Start. Unity calls Start before the first FixedUpdate.
            foreach (MonoBehaviour m in Behaviours())
                if (m.isActiveAndEnabled && !m.started) { m.started = true; Call(m, "Start"); }
            foreach (MonoBehaviour m in Behaviours()) if (m.isActiveAndEnabled) Call(m, "Update");
            RunCoroutines(false);
            foreach (MonoBehaviour m in Behaviours()) if (m.isActiveAndEnabled) Call(m, "LateUpdate");
            RunCoroutines(true);
            foreach (var d in doomed.ToList())
                if (d.Value <= Time.time) { doomed.Remove(d); DestroyNow(d.Key); }
            Input.EndFrame();
            if (quitAsked) Quit();
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = Mathf.RoundToInt(seconds * 60); i < n && !QuitRequested; i++) Frame();
        }

        /// <summary>The application's end: OnApplicationQuit, PlayerPrefs written, then every object destroyed.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour m in Behaviours()) if (m.gameObject.activeInHierarchy) Call(m, "OnApplicationQuit");
            PlayerPrefs.Save();
            foreach (GameObject g in Roots()) DestroyNow(g);
            QuitRequested = true;
            quitAsked = false;
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour m in Behaviours()) if (m.gameObject.activeInHierarchy) Call(m, "OnApplicationPause", paused);
        }

        static bool quitAsked;
        /// <summary>Application.Quit: the run ends at this frame's end, as Quit does.</summary>
        internal static void RequestQuit() { quitAsked = true; }

        static List<KeyValuePair<FieldInfo, object>> statics;

        /// <summary>Forgets the scene and puts every static field of the given assemblies back to its first value, as a new process would.</summary>
        public static void Reset(params Assembly[] assemblies)
        {
            foreach (GameObject g in roots) foreach (Transform t in Tree(g.transform)) { t.gameObject.destroyed = true; foreach (Component c in t.gameObject.components) c.destroyed = true; }
            roots.Clear(); coroutines.Clear(); doomed.Clear(); enabledCalled.Clear();
            QuitRequested = quitAsked = false;
            if (statics == null)
            {
                var types = assemblies.Append(typeof(Engine).Assembly).Distinct().SelectMany(a => a.GetTypes())
                    .Where(t => t != typeof(Engine) && !t.ContainsGenericParameters).ToList();
                foreach (Type t in types.ToList())
                    for (Type b = t.BaseType; b != null; b = b.BaseType) if (b.IsConstructedGenericType && !types.Contains(b)) types.Add(b);
                statics = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => !f.IsLiteral).Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();
            }
            foreach (var pair in statics)
            {
                object first = pair.Value;
                bool fresh = first != null && first.GetType().IsClass && !(first is string) && !(first is Array) && !(first is Delegate) && !(first is Object)
                    && first.GetType().GetConstructor(Type.EmptyTypes) != null;
                if (pair.Key.IsInitOnly) { if (fresh) first.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(first, null); }
                else pair.Key.SetValue(null, fresh ? Activator.CreateInstance(first.GetType()) : first);
            }
        }

        // ---- lifecycle ----

        internal static void Refresh(Transform t)
        {
            if (Loading || t == null) return;
            foreach (Transform c in Tree(t)) foreach (MonoBehaviour m in c.gameObject.components.OfType<MonoBehaviour>().ToList()) Sync(m);
        }

        /// <summary>Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object.</summary>
        internal static void Sync(MonoBehaviour m)
        {
            if (Loading || m.destroyed) return;
            if (!m.gameObject.activeInHierarchy)
            {
                StopCoroutines(m, c => true);
                if (enabledCalled.Remove(m)) Call(m, "OnDisable");
                return;
            }
            if (!m.awakened) { m.awakened = true; Call(m, "Awake"); }
            bool want = m.enabledValue && m.gameObject.activeInHierarchy && !m.destroyed;
            if (want && enabledCalled.Add(m)) Call(m, "OnEnable");
            else if (!want && enabledCalled.Remove(m)) Call(m, "OnDisable");
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + "." + name + "/" + args;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= Math.Max(args, 1) && !x.IsGenericMethod)
                    .OrderBy(x => Math.Abs(x.GetParameters().Length - args)).FirstOrDefault();
            return methods[key] = found;
        }

        /// <summary>Calls a message by name as Unity does; an exception is logged and the game goes on.</summary>
        internal static bool Call(MonoBehaviour m, string name, object arg = null, bool withArg = false)
        {
            MethodInfo mi = FindMethod(m.GetType(), name, withArg || arg != null ? 1 : 0);
            if (mi == null) return false;
            object[] args = null;
            if (mi.GetParameters().Length == 1)
            {
                Type p = mi.GetParameters()[0].ParameterType;
                args = new[] { arg ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
            }
            try
            {
                // Any message that returns an IEnumerator is run as a coroutine in this stub,
                // including Update or Awake. Unity does this only for certain messages such as
                // Start.
                if (mi.Invoke(m, args) is IEnumerator e) StartCoroutine(m, e, null);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            return true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner && which(c)).ToList()) Stop(c);
        }
        static void Stop(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            if (c.waiting is Coroutine child && child.method == "\0nested") Stop(child);
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex); more = false; }
            if (!more || c.done) { c.done = true; coroutines.Remove(c); return; }
            object y = c.routine.Current;
            c.waitStart = Time.time;
            c.waitFrame = Time.frameCount;
            if (y is IEnumerator e && !(y is CustomYieldInstruction))
            {
                Coroutine child = StartCoroutine(c.owner, e, "\0nested");
                y = child;
            }
            c.waiting = y;
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.waiting;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= c.waitFrame) return false;
            if (w is WaitForSeconds s) return Time.time >= c.waitStart + s.seconds;
            if (w is Coroutine child) return child.done;
            if (w is CustomYieldInstruction y) return !y.keepWaiting;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && !c.owner.destroyed && Ready(c, endOfFrame)) Step(c);
        }

        // ---- destruction ----

        internal static void Destroy(Object o, float t)
        {
            if (!ReferenceEquals(o, null)) doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject g)
            {
                List<Transform> tree = Tree(g.transform).ToList();
                foreach (Transform t in tree) foreach (MonoBehaviour m in t.gameObject.components.OfType<MonoBehaviour>().ToList()) Gone(m);
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform); else roots.Remove(g);
                foreach (Transform t in tree) { t.gameObject.destroyed = true; foreach (Component c in t.gameObject.components) c.destroyed = true; }
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour m) Gone(m);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void Gone(MonoBehaviour m)
        {
            if (m.destroyed) return;
            if (enabledCalled.Remove(m)) Call(m, "OnDisable");
            StopCoroutines(m, c => true);
            if (m.awakened) Call(m, "OnDestroy");
            m.destroyed = true;
        }

        // ---- instantiation ----

        internal static Object Instantiate(Object original, Transform parent, bool deferWake = false)
        {
            if (original is GameObject || original is Component)
            {
                GameObject source = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>();
                bool loading = Loading;
                Loading = true;
                GameObject copy;
                try
                {
                    copy = CloneTree(source.transform, map).gameObject;
                    copy.name = source.name + "(Clone)";
                    if (parent != null) copy.transform.SetParent(parent, false);
                    foreach (var pair in map.ToList())
                        if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
                }
                finally { Loading = loading; }
                if (!deferWake) Refresh(copy.transform);
                return map[original];
            }
            // Objects other than game objects and components are copied with MemberwiseClone here,
            // a shallow copy whose reference fields point to the same objects. Unity instead
            // copies their serialized data into a new object.
            Object clone = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        static Transform CloneTree(Transform from, Dictionary<Object, Object> map)
        {
            var g = new GameObject(from.name, from is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            g.tag = from.gameObject.tag;
            g.layer = from.gameObject.layer;
            g.activeSelfValue = from.gameObject.activeSelfValue;
            Transform t = g.transform;
            t.localPosition = from.localPosition;
            t.localRotation = from.localRotation;
            t.localScale = from.localScale;
            if (from is RectTransform rf) { var rt = (RectTransform)t; rt.sizeDelta = rf.sizeDelta; rt.anchorMin = rf.anchorMin; rt.anchorMax = rf.anchorMax; rt.pivot = rf.pivot; }
            map[from.gameObject] = g;
            map[from] = t;
            foreach (Component c in from.gameObject.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(g);
                g.components.Add(n);
                if (c is Behaviour b) ((Behaviour)n).enabledValue = b.enabledValue;
                map[c] = n;
            }
            foreach (Transform child in from.children) CloneTree(child, map).SetParent(t, false);
            return t;
        }

        static IEnumerable<FieldInfo> Fields(Type type, bool all)
        {
            for (Type t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsNotSerialized
                        && (all || Serialization.IsSerialized(f)))
                        yield return f;
        }
        static bool IsStub(Type t) { return t.Assembly == typeof(Object).Assembly; }
        static bool IsEngineBase(Type t) { return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour); }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType(), IsStub(from.GetType())))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v) list.Add(CopyValue(item, map));
                return list;
            }
            if (type.IsSerializable && !type.IsGenericType && type.Assembly != typeof(object).Assembly)
            {
                object n = Activator.CreateInstance(type, true);
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }

        internal static RectTransform ToRectTransform(GameObject g)
        {
            Transform old = g.transform;
            var rt = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt.Attach(g);
            Transform parent = old.parent;
            foreach (Transform c in old.children.ToList()) c.SetParent(rt, false);
            old.SetParent(null, false);
            roots.Remove(g);
            g._transform = rt;
            g.components[g.components.IndexOf(old)] = rt;
            if (parent != null) rt.SetParent(parent, false); else AddRoot(g);
            return rt;
        }

        // ---- the saved scene's references ----

        static void FillReferences(List<GameObject> start)
        {
            var queue = new Queue<Component>(start.SelectMany(g => Tree(g.transform)).SelectMany(t => t.gameObject.components));
            while (queue.Count > 0)
            {
                Component c = queue.Dequeue();
                foreach (FieldInfo f in Fields(c.GetType(), false))
                {
                    if (IsStub(c.GetType()) && (typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(GameObject) || !typeof(Object).IsAssignableFrom(f.FieldType))) continue;
                    if (!(f.GetValue(c) is null) && !(f.GetValue(c) is Object o && o == null)) continue;
                    object value = Filler(c, f, queue);
                    if (value != null) f.SetValue(c, value);
                }
            }
        }

        static object Filler(Component owner, FieldInfo f, Queue<Component> queue)
        {
            Type type = f.FieldType;
            if (type == typeof(GameObject)) return NewChild(owner, f.Name).gameObject;
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                if (!IsStub(type))
                {
                    GameObject root = owner.transform.root.gameObject;
                    IEnumerable<GameObject> where = Tree(owner.transform).Concat(root.isAsset ? Tree(root.transform) : SceneObjects().Select(g => g.transform)).Select(t => t.gameObject);
                    Component found = where.SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
                    if (found != null || root.isAsset) return found;
                }
                Transform child = NewChild(owner, f.Name);
                if (type == typeof(Transform)) return child;
                Component added = child.gameObject.AddComponent(type);
                queue.Enqueue(added);
                return added;
            }
            if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract) return Placeholder(type);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type.IsClass && !type.IsArray && type.IsSerializable && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type)
                && type.Assembly != typeof(object).Assembly && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return null;
        }

        static Transform NewChild(Component owner, string name)
        {
            var g = new GameObject(name);
            g.transform.SetParent(owner.transform, false);
            return g.transform;
        }

        /// <summary>A blank asset of the given type (a 4 x 4 clear texture, a sprite of it, a silent clip…).</summary>
        public static Object Placeholder(Type type)
        {
            Object o;
            if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(4, 4);
            else if (type == typeof(AudioClip)) o = AudioClip.Create("silence", 4410, 1, 44100, false);
            else if (type == typeof(Material)) o = new Material(Shader.Find("placeholder"));
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = "placeholder";
            return o;
        }
    }
}
