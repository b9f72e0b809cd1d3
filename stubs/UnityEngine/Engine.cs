// Stand-in for the Unity engine: the frame loop, scene loading, coroutines, input, time and saved settings.
// Engine is the host's side: it lists the scene builders and steps frames; the rest are the engine's own classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>The scenes in build order: a name and the code that builds it.</summary>
        public static readonly List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();

        /// <summary>Where scene loads and Debug messages are written.</summary>
        public static TextWriter Output = Console.Out;

        /// <summary>Told of every AudioSource and ParticleSystem that starts playing.</summary>
        public static Action<Component> Played;

        public static bool QuitRequested { get; internal set; }

        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public int frame;
            public float resume;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static bool building;
        internal static int frame, level = -1, nextLevel = -1;
        internal static System.Random random = new System.Random(1);

        /// <summary>The live objects of the scene, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects; } }

        /// <summary>Clears everything, as at a fresh start, and loads scene 0.</summary>
        public static void Start()
        {
            foreach (GameObject g in objects.ToArray()) Kill(g);
            routines.Clear();
            toDestroy.Clear();
            Physics2D.contacts.Clear();
            frame = 0;
            nextLevel = -1;
            QuitRequested = false;
            // The generator is reseeded with 1 on every Start, so runs repeat exactly. Unity seeds
            // its Random differently on each launch.
            random = new System.Random(1);
            Input.Reset();
            Load(0);
        }

        /// <summary>Keeps an object out of the scene, as a prefab asset is: only its copies take part.</summary>
        public static void MakePrefab(GameObject prefab)
        {
            prefab.inScene = false;
            objects.Remove(prefab);
            foreach (Transform child in prefab.transform.children) MakePrefab(child.gameObject);
        }

        /// <summary>Runs one frame: physics, Start, Update, coroutines, then destroys and scene loads.</summary>
        public static void Step()
        {
            frame++;
            Physics2D.Step(FrameTime);
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject g in objects.ToArray())
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour b) live.Add(b);
            foreach (MonoBehaviour b in live)
                if (Runs(b) && !b.started)
                {
                    b.started = true;
                    b.Call("Start");
                }
            foreach (MonoBehaviour b in live)
                if (Runs(b) && b.started) b.Call("Update");
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r)) continue;
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (r.frame < frame && Time.time >= r.resume - 1e-4f) Advance(r);
            }
            foreach (Object o in toDestroy.ToArray())
            {
                if (o is GameObject g) Kill(g);
                else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            toDestroy.Clear();
            if (nextLevel >= 0)
            {
                int index = nextLevel;
                nextLevel = -1;
                Load(index);
            }
            Input.EndFrame();
        }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        internal static void Advance(Routine r)
        {
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.frame = frame;
            r.resume = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : 0f);
        }

        static void Load(int index)
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.keep && g.transform.parent == null) Kill(g);
            level = index;
            Output.WriteLine("scene " + index + " " + Scenes[index].Key);
            building = true;
            try { Scenes[index].Value(); }
            finally { building = false; }
            foreach (GameObject g in objects.ToArray()) Awaken(g);
        }

        internal static void LoadLevel(int index)
        {
            if (index < 0 || index >= Scenes.Count) Debug.LogError("Scene " + index + " couldn't be loaded: it is not in the build.");
            else nextLevel = index;
        }

        /// <summary>Awake for each script of an active scene object, once.</summary>
        internal static void Awaken(GameObject g)
        {
            if (!g.inScene || !g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed)
                {
                    b.awoken = true;
                    b.Call("Awake");
                }
            foreach (Transform child in g.transform.children.ToArray()) Awaken(child.gameObject);
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
            g.transform.SetParentLocal(null);
            objects.Remove(g);
        }

        /// <summary>
        /// Copies an object with its children and components: public fields are copied, references into the
        /// copied hierarchy point at the copies, private fields keep their initial values.
        /// </summary>
        internal static GameObject Clone(GameObject original, Tuple<Vector3, Quaternion> place)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            copy.transform.position = place == null ? original.transform.position : place.Item1;
            copy.transform.rotation = place == null ? original.transform.rotation : place.Item2;
            copy.transform.localScale = original.transform.lossyScale;
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            Awaken(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.SetParentLocal(parent);
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
                if (!(c is Transform))
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    g.Attach(n);
                    map[c] = n;
                }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, g.transform, map);
            return g;
        }

        static void CopyFields(Component source, Component target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || (!engineType && !f.IsPublic)) continue;
                    object value = f.GetValue(source);
                    if (value != null && map.TryGetValue(value, out object mapped)) value = mapped;
                    else if (value is Material m) value = new Material(m);
                    else if (value is Array a) value = a.Clone();
                    f.SetValue(target, value);
                }
            }
        }
    }

    public static class Application
    {
        public static int loadedLevel { get { return Engine.level; } }
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadLevel(int index) { Engine.LoadLevel(index); }
        public static void LoadLevel(string name) { Engine.LoadLevel(Engine.Scenes.FindIndex(s => s.Key == name)); }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Time
    {
        /// <summary>
        /// Time advances by exactly 1/60 s per frame in this stub. Unity measures real elapsed
        /// time, so there deltaTime varies from frame to frame.
        /// </summary>
        public static float time { get { return Engine.frame * Engine.FrameTime; } }
        public static float deltaTime { get { return Engine.FrameTime; } }
    }

    /// <summary>
    /// Only None and Escape exist here, unlike Unity's full KeyCode list. Escape keeps Unity's
    /// value of 27.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static bool held, wasHeld;
        static int extraFingers;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// A held pointer counts as one touch in this stub. In Unity, a mouse press adds no touch.
        /// </summary>
        public static int touchCount { get { return (held ? 1 : 0) + extraFingers; } }
        /// <summary>
        /// Only button 0 ever reads as pressed; the other mouse buttons always read false here,
        /// unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        /// <summary>Host side: the pointer (first finger) at a screen position, pressed or not, for the next frame.</summary>
        public static void SetPointer(Vector3 screenPosition, bool pressed) { mousePosition = screenPosition; held = pressed; }
        /// <summary>Host side: fingers beyond the first.</summary>
        public static void SetExtraFingers(int count) { extraFingers = count; }
        /// <summary>Host side: a key pressed in the next frame.</summary>
        public static void PressKey(KeyCode key) { keys.Add(key); }

        internal static void EndFrame() { wasHeld = held; keys.Clear(); }
        internal static void Reset() { held = wasHeld = false; extraFingers = 0; keys.Clear(); mousePosition = Vector3.zero; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Debug
    {
        public static void LogError(object message) { Engine.Output.WriteLine("error: " + message); }
    }

    public static class Random
    {
        /// <summary>The maximum is excluded.</summary>
        public static int Range(int min, int max) { return Engine.random.Next(min, max); }
    }

    /// <summary>Kept in the file at FilePath: Save writes it, setting FilePath reads it.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string filePath;

        public static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                values.Clear();
                if (File.Exists(value))
                    foreach (string line in File.ReadAllLines(value))
                    {
                        int split = line.IndexOf('=');
                        if (split > 0) values[line.Substring(0, split)] = line.Substring(split + 1);
                    }
            }
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        /// <summary>
        /// Unlike Unity, which keeps prefs in platform storage, this stub keeps them only in this
        /// dictionary until Save writes the file.
        /// </summary>
        public static string GetString(string key) { return values.TryGetValue(key, out string v) ? v : ""; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetFloat(string key, float value) { values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void Save() { if (filePath != null) File.WriteAllLines(filePath, values.Select(p => p.Key + "=" + p.Value)); }
        /// <summary>Host side: the saved values, for display.</summary>
        public static IEnumerable<KeyValuePair<string, string>> All { get { return values; } }
    }
}
