// Stand-in for the Unity engine: the components, assets and services that src/ calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    /// <summary>Records what it plays in Engine.sounds, so the host can print it.</summary>
    public class AudioSource : Behaviour
    {
        float level = 1;
        public bool isPlaying;

        public float volume
        {
            get => level;
            set => level = Math.Clamp(value, 0, 1);
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            Engine.sounds.Add(clip.name);
        }
    }

    /// <summary>Blank placeholders: the art and sound are not in the project.</summary>
    public class AudioClip : Object { }
    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Animator : Behaviour
    {
        public HashSet<string> triggers = new HashSet<string>();
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    /// <summary>Keeps its values; nothing moves the body.</summary>
    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public Vector2 velocity;
        public float angularVelocity;
        public Vector2 force;

        public void AddForce(Vector2 f)
        {
            force = new Vector2(force.x + f.x, force.y + f.y);
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(10, 10);

        /// <summary>A box test on the two objects' positions.</summary>
        internal bool overlaps(BoxCollider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2 && Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2;
        }

        public int OverlapCollider(ContactFilter2D filter, List<Collider2D> results)
        {
            results.Clear();
            results.AddRange(Engine.activeBoxes().Where(box => box != this && overlaps(box)));
            return results.Count;
        }
    }

    public struct ContactFilter2D
    {
        public ContactFilter2D NoFilter() => this;
    }

    public enum KeyCode
    {
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Space, Return, Escape, F3, F4, F5, Mouse0, Mouse1
    }

    /// <summary>A key is down, and its letter typed, for the one frame after the host presses it.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
        public static string inputString => Engine.typed;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool runInBackground;

        public static void Quit()
        {
            Engine.quit = true;
        }
    }

    /// <summary>Keeps its ints in a file in the working folder, so they survive a restart.</summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> all()
        {
            values ??= File.Exists(file)
                ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                : new Dictionary<string, int>();
            return values;
        }

        public static bool HasKey(string key) => all().ContainsKey(key);
        public static int GetInt(string key) => all()[key];

        public static void SetInt(string key, int value)
        {
            all()[key] = value;
            File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>
    /// The same object for the same path: text from Resources/ beside the assembly, prefabs that the
    /// host registered, and blank placeholders for everything else.
    /// </summary>
    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
                return Engine.prefabs.GetValueOrDefault(path) as T;
            if (!loaded.TryGetValue(path, out Object asset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
                if (typeof(T) == typeof(TextAsset))
                    asset = File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } : null;
                else
                    asset = (Object)Activator.CreateInstance(typeof(T));
                if (asset != null)
                    asset.name = path.Substring(path.LastIndexOf('/') + 1);
                loaded[path] = asset;
            }
            return asset as T;
        }
    }
}
