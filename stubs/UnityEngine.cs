// Plain stand-in for the Unity engine: only the members that src/ and example/ call. The scene is a
// list that the host fills and steps; nothing is rendered, GUI calls are recorded, sounds and URLs
// are printed, and Game Center (Social) is not signed in to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float f) {
            return new Vector3(a.x * f, a.y * f, a.z * f);
        }
    }

    public struct Quaternion {
        public float x, y, z, w;

        public static Quaternion Euler(float x, float y, float z) {
            var d = Math.PI / 360;
            double cx = Math.Cos(x * d), sx = Math.Sin(x * d), cy = Math.Cos(y * d), sy = Math.Sin(y * d), cz = Math.Cos(z * d), sz = Math.Sin(z * d);
            var q = new Quaternion();
            q.w = (float)(cy * cx * cz + sy * sx * sz);
            q.x = (float)(cy * sx * cz + sy * cx * sz);
            q.y = (float)(sy * cx * cz - cy * sx * sz);
            q.z = (float)(cy * cx * sz - sy * sx * cz);
            return q;
        }
    }

    public struct Rect {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color {
        public float a;
    }

    public class Object {
        public string name;

        /// <summary>
        /// Only a Component is accepted here, and the clone's Transform is returned whatever the
        /// original's type. Unity also takes a GameObject and returns a clone of the original's
        /// type.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            var copy = Copy(((Component)original).gameObject, null);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy.transform;
        }

        static GameObject Copy(GameObject original, Transform parent) {
            var copy = new GameObject(original.name);
            copy.tag = original.tag;
            foreach (var c in original.components.Where(c => !(c is Transform))) {
                // Component fields are copied shallowly, so references inside the clone still
                // point at the original's objects. Unity instead rewires references within the
                // copied hierarchy to point at the clones.
                var k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                copy.components.Add(k);
            }
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            if (parent != null) {
                copy.transform.parent = parent;
            }
            GameObject.scene.Add(copy);
            foreach (Transform t in original.transform) {
                Copy(t.gameObject, copy.transform);
            }
            return copy;
        }

        public static void Destroy(GameObject g) {
            // Removal is immediate here, while Unity destroys the object only after the current
            // frame's update. The object also stays in its parent's child list.
            GameObject.scene.Remove(g);
            foreach (Transform t in g.transform) {
                Destroy(t.gameObject);
            }
        }
    }

    public class GameObject : Object {
        public static List<GameObject> scene = new List<GameObject>();
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();

        /// <summary>
        /// Unlike Unity, a new object is not placed in the scene; it must be added to scene before
        /// tag searches or the host can find it.
        /// </summary>
        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// No Awake or other message is sent here, unlike in Unity, so the host calls them itself.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() {
            var c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// An undefined tag gives an empty array here, whereas Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) {
            return scene.Where(g => g.tag == tag).ToArray();
        }
    }

    public class Component : Object {
        public GameObject gameObject;

        public Transform transform {
            get { return gameObject.transform; }
        }

        public string tag {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public Rigidbody rigidbody {
            get { return gameObject.GetComponent<Rigidbody>(); }
        }
    }

    public class Behaviour : Component {
    }

    public class MonoBehaviour : Behaviour {
        public static void print(object message) {
            Console.WriteLine(message);
        }
    }

    public class Rigidbody : Component {
    }

    public class Collider : Component {
    }

    public class Transform : Component, IEnumerable {
        public Vector3 localPosition;
        public Quaternion localRotation;
        Transform p;
        List<Transform> children = new List<Transform>();

        public Transform parent {
            get { return p; }
            // Unlike Unity, setting null throws, the old parent keeps this child, and the local
            // position is kept instead of the world position.
            set {
                p = value;
                value.children.Add(this);
            }
        }

        public Vector3 position {
            get { return p == null ? localPosition : p.position + localPosition; }
            set { localPosition = p == null ? value : value - p.position; }
        }

        // Rotation is not handed down to children here: a transform's rotation is its own.
        public Quaternion rotation {
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Vector3 forward {
            get {
                var q = rotation;
                return new Vector3(2 * (q.x * q.z + q.w * q.y), 2 * (q.y * q.z - q.w * q.x), 1 - 2 * (q.x * q.x + q.y * q.y));
            }
        }

        public IEnumerator GetEnumerator() {
            return children.GetEnumerator();
        }
    }

    public class AudioSource : Behaviour {
        public void Play() {
            Console.WriteLine("sound: " + gameObject.name);
        }
    }

    public class Texture : Object {
    }

    public class GUIStyle {
        public int fontSize;
    }

    public class GUISkin : Object {
        public GUIStyle label = new GUIStyle();
        public GUIStyle box = new GUIStyle();
    }

    public static class GUI {
        public static GUISkin skin;
        public static Color color = new Color { a = 1 };
        public static List<string> drawn = new List<string>();
        public static string tapped;

        public static void Box(Rect position, string text) {
            drawn.Add(text);
        }

        public static void Box(Rect position, Texture image) {
            drawn.Add(image.name);
        }

        public static void Label(Rect position, string text) {
            drawn.Add(text);
        }

        public static void Label(Rect position, Texture image) {
            drawn.Add(image.name);
        }

        public static bool Button(Rect position, string text) {
            drawn.Add(text);
            if (tapped != text) {
                return false;
            }
            tapped = null;
            return true;
        }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }
    }

    public static class Time {
        public static float time;
    }

    public static class Input {
        public static Vector3 acceleration;
    }

    public static class Screen {
        public static int width, height;
    }

    public static class Random {
        static System.Random random = new System.Random();

        public static float Range(float min, float max) {
            return min + (float)random.NextDouble() * (max - min);
        }

        public static int Range(int min, int max) {
            return random.Next(min, max);
        }
    }

    public enum RuntimePlatform {
        LinuxPlayer,
        IPhonePlayer
    }

    public static class Application {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        public static void OpenURL(string url) {
            Console.WriteLine("open: " + url);
        }
    }

    public static class PlayerPrefs {
        const string file = "PlayerPrefs.txt";

        static Dictionary<string, string> Read() {
            var prefs = new Dictionary<string, string>();
            if (File.Exists(file)) {
                foreach (var line in File.ReadAllLines(file)) {
                    var kv = line.Split('=');
                    prefs[kv[0]] = kv[1];
                }
            }
            return prefs;
        }

        static string Get(string key) {
            string value;
            return Read().TryGetValue(key, out value) ? value : "0";
        }

        static void Set(string key, IFormattable value) {
            var prefs = Read();
            prefs[key] = value.ToString(null, CultureInfo.InvariantCulture);
            File.WriteAllLines(file, prefs.Select(kv => kv.Key + "=" + kv.Value));
        }

        public static int GetInt(string key) {
            return int.Parse(Get(key), CultureInfo.InvariantCulture);
        }

        public static void SetInt(string key, int value) {
            Set(key, value);
        }

        public static float GetFloat(string key) {
            return float.Parse(Get(key), CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value) {
            Set(key, value);
        }
    }

    public class LocalUser {
        public string userName = "";
        public string id = "";
        public bool underage;

        public void Authenticate(Action<bool> callback) {
            callback(false);
        }
    }

    public static class Social {
        public static LocalUser localUser = new LocalUser();
        static Dictionary<string, long> scores = new Dictionary<string, long>();

        public static void ReportScore(long score, string board, Action<bool> callback) {
            long best;
            if (!scores.TryGetValue(board, out best) || score > best) {
                scores[board] = score;
            }
            Console.WriteLine("score: " + board + " " + scores[board]);
            if (callback != null) {
                callback(true);
            }
        }

        public static void ShowLeaderboardUI() {
            Console.WriteLine("leaderboard: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));
        }
    }
}
