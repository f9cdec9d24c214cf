// Stand-in for the Unity engine's value types and services: vectors, Mathf, Random, Time, Input,
// Screen, Camera, Application, Debug, PlayerPrefs, Resources, JsonUtility, assets and attributes.
// Only the members that the scripts and the example call; the host sets Input and Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        /// <summary>
        /// Has no components, unlike Unity's identity, which has w = 1.
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMin => x;
        public float xMax => x + width;
        public float yMin => y;
        public float yMax => y + height;
    }

    public struct Bounds
    {
        public Vector3 center, extents;
    }

    public static class Mathf
    {
        /// <summary>
        /// Math.Clamp throws ArgumentException when min is greater than max; Unity's Mathf.Clamp
        /// does not throw.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Abs(float f) => Math.Abs(f);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);
        public static float value => (float)generator.NextDouble();
        /// <summary>
        /// max is never returned, because NextDouble stays below 1; Unity's float Range can return
        /// max.
        /// </summary>
        public static float Range(float min, float max) => min + value * (max - min);
        public static float RandomRange(float min, float max) => Range(min, max);
    }

    public static class Time
    {
        internal static double now, unscaledNow;

        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { A, D, F, Space, LeftArrow, RightArrow }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        /// <summary>Set by the host: the keys held down this frame.</summary>
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static Touch[] touches = new Touch[0];
        public static Vector3 acceleration;

        public static int touchCount => touches.Length;
        public static bool GetKey(KeyCode key) => held.Contains(key);
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    /// <summary>
    /// Orthographic: orthographicSize is half the view's height in world units.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;

        public static Camera main => Object.FindObjectOfType<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(c.x + (2 * p.x / Screen.width - 1) * halfWidth, c.y + (2 * p.y / Screen.height - 1) * halfHeight, c.z + p.z);
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadLevel(int index) => Engine.pendingLevel = index;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>
    /// Ints kept in a file in the program's folder.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        static Dictionary<string, int> Read() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Read().TryGetValue(key, out var value) ? value : 0;

        /// <summary>
        /// Rewrites the file on every call, while Unity holds changes in memory until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            var all = Read();
            all[key] = value;
            File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll() => File.Delete(path);
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Sprite : Object { }

    public class RuntimeAnimatorController : Object { }

    public class AudioClip : Object { }

    /// <summary>
    /// Reads Resources/ in the program's folder: .json gives a TextAsset, .png a Sprite and
    /// .controller a RuntimeAnimatorController, named by the file.
    /// </summary>
    public static class Resources
    {
        static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            var file = Path.Combine(root, path);
            // A missing folder throws DirectoryNotFoundException here, where Unity's
            // Resources.Load gives null.
            var found = Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + ".*").FirstOrDefault();
            return found == null ? null : Asset(found);
        }

        public static T[] LoadAll<T>(string path) where T : Object =>
            Directory.GetFiles(Path.Combine(root, path)).OrderBy(f => f).Select(Asset).OfType<T>().ToArray();

        static Object Asset(string file)
        {
            Object asset = Path.GetExtension(file) switch
            {
                ".json" => new TextAsset { text = File.ReadAllText(file) },
                ".png" => new Sprite(),
                ".controller" => new RuntimeAnimatorController(),
                _ => null
            };
            if (asset)
                asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored and nothing is added, whereas Unity adds the required component
        /// along with the script.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
