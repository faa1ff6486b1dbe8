// Stand-in for the Unity engine core (UnityEngine), which can't be had here: objects with Unity's
// null rules, the GameObject/Transform tree, Instantiate and Destroy, the frame loop with Start,
// FixedUpdate, Update, coroutines, LateUpdate and destroys, and the plain services the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        internal static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }
        public int GetInstanceID() => id;

        static bool Alive(Object o) => !(o is null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject go = Engine.Clone(original);
            go.transform.localPosition = position;
            go.transform.localRotation = rotation;
            return go;
        }
        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));
        public static void DontDestroyOnLoad(Object obj) => ((obj as Component)?.gameObject ?? (GameObject)obj).keep = true;
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool keep;
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform;

        public GameObject(string name = "New Game Object", params Type[] types)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = (Transform)AddComponent(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in types.Where(t => t != typeof(RectTransform)))
                AddComponent(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only flips the flag: no OnEnable or OnDisable is sent, as Unity would send.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public Component AddComponent(Type type)
        {
            // Awake and OnEnable are not called here, while Unity calls them during AddComponent;
            // a script's first call is Start, from Step.
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            // As Unity's serializer does, fields of serializable classes are never null.
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(c) == null && f.FieldType.IsClass && (f.FieldType.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(f.FieldType) && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            components.Add(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();
        /// <summary>
        /// Matches the whole name only; Unity's Find also accepts a slash-separated hierarchy path.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool started;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            // Inactive objects are skipped below the one searched, so a prefab is searched as its own root.
            void walk(Transform t)
            {
                if (!t.gameObject.activeSelf)
                    return;
                found.AddRange(t.gameObject.components.OfType<T>());
                foreach (Transform c in t.children)
                    walk(c);
            }
            walk(transform);
            return found.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeSelf && t.GetComponent<T>() is T c && c != null)
                    return c;
            return default;
        }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set => localPosition = parent == null ? value : Vector3.Scale(Inverse(parent.lossyScale), Quaternion.Inverse(parent.rotation) * (value - parent.position));
        }
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        static Vector3 Inverse(Vector3 s) => new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing, so no Coroutine handle can be yielded; Unity's StartCoroutine returns a
        /// Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.routines.RemoveAll(r => r.e == routine);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class AvatarMask : Object { }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>Runs the frames: the host or a test calls Step, or Run for real time.</summary>
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator e; public float until; }

        public static Action[] levels = new Action[0];
        public static bool quit;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static int pendingLevel = -1;
        static float fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            Time.time += dt;
            Time.deltaTime = dt;
            Mirror.NetworkServer.Poll();
            for (List<MonoBehaviour> todo; (todo = Behaviours().Where(b => !b.started).ToList()).Count > 0;)
                foreach (MonoBehaviour b in todo)
                {
                    if (!b.enabled)
                        continue;
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator e)
                        StartCoroutine(b, e);
                }
            // A long dt runs as many FixedUpdates as fit, with no cap; Unity limits the catch-up
            // with Time.maximumDeltaTime.
            for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime - 1e-5f; fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                CallAll("FixedUpdate");
            }
            Time.deltaTime = dt;
            CallAll("Update");
            // A coroutine started during this frame's Update has already run to its first yield
            // with until 0, so it is advanced again here in the same frame; Unity resumes a
            // yield-null coroutine on the next frame.
            foreach (Routine r in routines.ToList())
                if (!r.owner || !r.owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if (Time.time >= r.until && routines.Contains(r))
                    Advance(r);
            foreach (Animator a in Object.FindObjectsOfType<Animator>())
                if (a.enabled)
                    a.Tick(dt);
            CallAll("LateUpdate");
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep).ToList())
                    DestroyNow(g);
                levels[level]();
            }
        }

        /// <summary>Runs frames in real time until Application.Quit; onFrame runs before each.</summary>
        public static void Run(Action onFrame)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            double last = 0;
            while (!quit)
            {
                onFrame();
                double now = clock.Elapsed.TotalSeconds;
                Step((float)Math.Max(now - last, 0.001));
                last = now;
                double frame = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
                double left = last + frame - clock.Elapsed.TotalSeconds;
                if (left > 0)
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(left));
            }
        }

        /// <summary>Ends every object, coroutine and connection: a new process as far as the game can tell.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList())
                DestroyNow(g);
            routines.Clear();
            destroys.Clear();
            pendingLevel = -1;
            quit = false;
            Time.time = fixedTime = 0;
            Input.axes.Clear();
            Input.keys.Clear();
            AudioSource.played.Clear();
            Mirror.NetworkServer.Shutdown();
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled && !b.destroyed).ToList();

        static void CallAll(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy)
                    Call(b, message);
        }

        static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    methods[(type, name)] = m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return m;
        }

        /// <summary>Calls the named method of a script, if it has one, handing on arg where it takes one; a throw is logged.</summary>
        internal static object Call(Component c, string name, object arg = null)
        {
            MethodInfo m = Method(c.GetType(), name);
            try
            {
                return m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        /// <summary>Sends a message to every script on the object.</summary>
        internal static void Send(GameObject go, string name, object arg = null)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                Call(b, name, arg);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            Routine r = new Routine { owner = owner, e = e };
            routines.Add(r);
            Advance(r);
        }

        static void Advance(Routine r)
        {
            try
            {
                if (r.e.MoveNext())
                {
                    // Only WaitForSeconds delays; any other yielded value, a nested IEnumerator
                    // included, resumes at the next routine pass, whereas Unity runs a yielded
                    // IEnumerator to completion first.
                    r.until = r.e.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
                    return;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
            routines.Remove(r);
        }

        /// <summary>
        /// Sends no OnDisable or OnDestroy, which Unity sends to destroyed scripts.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj is GameObject g)
            {
                foreach (Transform c in g.transform.children.ToList())
                    DestroyNow(c.gameObject);
                g.transform.SetParent(null, false);
                foreach (Component c in g.components)
                    c.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Component c)
                c.gameObject.components.Remove(c);
            obj.destroyed = true;
        }

        /// <summary>Copies a GameObject tree; references into the original tree are pointed at the copy.</summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copies = new List<Component>();
            GameObject copy(GameObject g, Transform parent)
            {
                GameObject n = (GameObject)Shallow(g);
                map[g] = n;
                n.id = ++Object.nextId;
                n.components = new List<Component>();
                objects.Add(n);
                foreach (Component c in g.components)
                {
                    Component k = (Component)Shallow(c);
                    k.id = ++Object.nextId;
                    k.gameObject = n;
                    // Copies get no Awake or OnEnable, which Unity's Instantiate sends; clearing
                    // started lets Step call their Start.
                    k.started = false;
                    map[c] = k;
                    n.components.Add(k);
                    copies.Add(k);
                }
                n.transform = (Transform)map[g.transform];
                n.transform._parent = parent;
                n.transform.children = g.transform.children.Select(t => copy(t.gameObject, n.transform).transform).ToList();
                return n;
            }
            GameObject root = copy(original, null);
            root.keep = false;
            root.name = original.name + "(Clone)";
            foreach (Component k in copies.Where(k => !(k is Transform)))
                CopyFields(k, k.GetType(), map);
            return root;
        }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object Shallow(object o) => memberwise.Invoke(o, null);

        static void CopyFields(object n, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsValueType)
                        f.SetValue(n, Copy(f.GetValue(n), map));
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Type || v.GetType().IsValueType)
                return v;
            if (map.TryGetValue(v, out object m))
                return m;
            if (v is Object)
                return v;
            if (v is Delegate d)
            {
                object target = Copy(d.Target, map);
                return target == d.Target ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method);
            }
            Type type = v.GetType();
            if (v is Array a)
            {
                Array c = (Array)a.Clone();
                map[v] = c;
                if (!type.GetElementType().IsValueType)
                    for (int i = 0; i < c.Length; i++)
                        c.SetValue(Copy(c.GetValue(i), map), i);
                return c;
            }
            if ((type.Attributes & TypeAttributes.Serializable) == 0 && !type.IsDefined(typeof(CompilerGeneratedAttribute)))
                return v;
            object n = Shallow(v);
            map[v] = n;
            CopyFields(n, type, map);
            return n;
        }
    }

    public static class Time
    {
        public static float deltaTime, time;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 unless the host sets them; Unity's are read-only and report the
        /// actual screen or window size.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("ERROR: " + message);
        /// <summary>
        /// Draws nothing; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default) { }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static void Quit() => Engine.quit = true;
        public static void LoadLevel(int index) => Engine.pendingLevel = index;
    }

    public static class Resources
    {
        /// <summary>The assets under each Resources path, as the start registers them.</summary>
        public static Dictionary<string, Object[]> assets = new Dictionary<string, Object[]>();
        public static T[] LoadAll<T>(string path) where T : Object =>
            assets.TryGetValue(path, out Object[] found) ? found.OfType<T>().ToArray() : new T[0];
    }

    public enum KeyCode { Space }

    public static class Input
    {
        /// <summary>Axis values and held keys, as the host sets them.</summary>
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        /// <summary>
        /// Returns the set value as is; Unity's input manager can move an axis gradually towards
        /// its target.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Prefs live in a JSON file in the working directory and are written only by Save or
        /// DeleteAll; Unity keeps them in platform storage and also writes them when the
        /// application quits.
        /// </summary>
        const string file = "PlayerPrefs.json";
        static Dictionary<string, string> prefs;
        static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
            : new Dictionary<string, string>();
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static string GetString(string key) => Prefs.TryGetValue(key, out string v) ? v : "";
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(Prefs));
        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }
    }

    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    /// <summary>Posts the form when made; the coroutine that yields it goes on the next frame.</summary>
    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        public string text = "";

        public WWW(string url, WWWForm form)
        {
            try
            {
                // Blocks the calling thread until the response or the 5-second timeout; Unity's
                // WWW downloads in the background and reports progress through isDone.
                HttpResponseMessage res = http.Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) });
                text = new StreamReader(res.Content.ReadAsStream()).ReadToEnd();
            }
            catch (Exception e)
            {
                // A failed request leaves text empty and is only logged; Unity's WWW reports it
                // through its error field.
                Debug.LogError(url + ": " + e.Message);
            }
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json also fills public properties and throws JsonException on malformed
        /// input; Unity's JsonUtility fills only serializable fields and throws ArgumentException.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && v == this;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Rotates z degrees about z, then x about x, then y about y, as Unity does.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float h = angle * Mathf.Deg2Rad / 2;
            Vector3 a = axis.normalized * MathF.Sin(h);
            return new Quaternion(a.x, a.y, a.z, MathF.Cos(h));
        }
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            return Euler(-MathF.Asin(Math.Clamp(f.y, -1, 1)) * Mathf.Rad2Deg, MathF.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
        }
        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 axis = Vector3.Cross(from, to);
            float angle = MathF.Acos(Math.Clamp(Vector3.Dot(from.normalized, to.normalized), -1, 1)) * Mathf.Rad2Deg;
            if (axis.magnitude < 1e-5f)
                axis = Math.Abs(from.x) < 0.9f ? Vector3.Cross(from, new Vector3(1, 0, 0)) : Vector3.Cross(from, Vector3.up);
            return AngleAxis(angle, axis);
        }
        public Vector3 eulerAngles
        {
            get
            {
                float ex = MathF.Asin(Math.Clamp(-2 * (y * z - w * x), -1, 1));
                float ey = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                float ez = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3(Mathf.Repeat(ex * Mathf.Rad2Deg, 360), Mathf.Repeat(ey * Mathf.Rad2Deg, 360), Mathf.Repeat(ez * Mathf.Rad2Deg, 360));
            }
        }
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = 2 * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color cyan => new Color(0, 1, 1);
        public static Color magenta => new Color(1, 0, 1);
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public const float PI = MathF.PI, Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
        public static float Sin(float f) => MathF.Sin(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Repeat(float t, float length) => t - MathF.Floor(t / length) * length;

        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float delta = Repeat(target - current, 360);
            target = current + (delta > 180 ? delta - 360 : delta);
            // A critically damped spring towards target.
            smoothTime = Math.Max(0.0001f, smoothTime);
            float omega = 2 / smoothTime, dt = Time.deltaTime, x = omega * dt;
            float exp = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float temp = (currentVelocity + omega * change) * dt;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            float output = target + (change + temp) * exp;
            if (target - current > 0 == output > target)
            {
                output = target;
                currentVelocity = 0;
            }
            return output;
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        /// <summary>
        /// NextDouble never reaches 1, so max is excluded here, while Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1), Range(-1f, 1), Range(-1f, 1));
                while (v.magnitude > 1);
                return v;
            }
        }
    }

    [AttributeUsage(AttributeTargets.All)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.All)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class TextAreaAttribute : Attribute { }
    /// <summary>
    /// AddComponent here ignores this attribute; Unity adds the required component along with the
    /// script.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.All)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }
}
