// Stand-in for the Unity engine's value types, assets, components and static services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }

        public static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public override string ToString()
        {
            return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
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

        public Vector2 position { get { return new Vector2(x, y); } }
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        // The maximum is excluded
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public enum RuntimePlatform
    {
        WindowsEditor,
        WindowsPlayer,
        Android
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            // Reads Engine.keyDown, set by the stub engine, in place of the real keyboard.
            return Engine.keyDown == key;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here, starting at 1136; in Unity it is read-only and reports the real screen's
        /// height.
        /// </summary>
        public static int height { get; set; } = 1136;
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output, which the tests capture; Unity writes to its own console and
        /// log.
        /// </summary>
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Always Android in this stub; Unity reports the platform that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        // PERSISTENT_DATA_PATH sets the save folder
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "persistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static void Quit()
        {
            Engine.Quitting = true;
        }
    }

    // Kept as key=value lines in a file under persistentDataPath
    public static class PlayerPrefs
    {
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath))
            {
                return new Dictionary<string, string>();
            }
            return File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Read().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    // Reads the Resources folder next to the program
    public static class Resources
    {
        private static string Find(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            return Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
        }

        /// <summary>
        /// Any file found comes back as a TextAsset here, whatever its kind; Unity returns the
        /// asset's own type.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Find(path);
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }

        // A GameObject from a placeholder prefab, or a ScriptableObject filled from JSON
        public static T Load<T>(string path) where T : Object
        {
            string file = Find(path);
            if (file == null)
            {
                return null;
            }
            if (typeof(T) == typeof(GameObject))
            {
                return new GameObject(Path.GetFileName(path)) as T;
            }
            return (T)JsonSerializer.Deserialize(File.ReadAllText(file), typeof(T), new JsonSerializerOptions { IncludeFields = true });
        }
    }

    public class TextAsset : Object
    {
        public string text;

        public override string ToString()
        {
            return text;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class Material : Object
    {
        public Color color;
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        private bool ownMaterial;

        // The renderer's own copy of the material it shares with its template
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    Material shared = sharedMaterial ?? new Material();
                    sharedMaterial = new Material { color = shared.color, mainTexture = shared.mainTexture };
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;

        /// <summary>
        /// sharedMesh and mesh are the same object here; in Unity, reading mesh gives the filter
        /// its own copy.
        /// </summary>
        public Mesh sharedMesh
        {
            get { return mesh; }
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Rigidbody : Component
    {
    }

    public class AudioClip : Object
    {
    }

    // Stands for the speaker: Play prints the clip's name
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public void Play()
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }
}
