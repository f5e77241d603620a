// A stand-in for Unity's engine: time, random numbers, value types, animation, sound, resources and events.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            // Seeding here replaces System.Random, so a given seed yields System.Random's
            // sequence, not the values Unity's own generator gives for that seed.
            random = new System.Random(seed);
        }

        /// <summary>The upper bound is left out; when it is not above the lower, the lower is returned.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
        }

        /// <summary>Both ends are in.</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * random.Next(1000001) / 1000000f;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color green => new Color(0, 1, 0);
        public static Color red => new Color(1, 0, 0);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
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

        public static Vector3 one => new Vector3(1, 1, 1);
    }

    public enum TextAnchor { UpperLeft, MiddleCenter }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute { }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Component
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out var value) ? value : 0;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }
    }

    public class AudioClip : Object { }

    /// <summary>There is no sound device here: a clip plays nothing.</summary>
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) { }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>Loads the file Resources/path.txt beside the program, or null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(System.AppContext.BaseDirectory, "Resources", path + ".txt");
            // Only a text file is found, and it is always wrapped as a TextAsset, so any T that
            // TextAsset is not gives null; Unity instead loads assets of any type from the
            // project's Resources folders.
            return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } as T : null;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke()
        {
            foreach (var call in calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (var call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
