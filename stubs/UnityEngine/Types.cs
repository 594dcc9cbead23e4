// Stand-in for Unity's value types and services: vectors, colours, curves, time, random
// numbers, the log, PlayerPrefs (a file), Application and WWW (file:// and loopback http).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;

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

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    // Keeps the Euler angles it was made from; nothing here composes rotations.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity { get { return new Quaternion(); } }

        public static Quaternion Euler(Vector3 euler)
        {
            Quaternion q = new Quaternion();
            q.eulerAngles = euler;
            return q;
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

        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        // The upper bound is excluded.
        public static int Range(int min, int max)
        {
            return max <= min ? min : rng.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // The result never reaches max, since NextDouble stays below 1; Unity's float Range
            // can return max.
            return min + (float)rng.NextDouble() * (max - min);
        }

        /// <summary>
        /// Never exactly 1 here, while Unity's Random.value can return 1.
        /// </summary>
        public static float value { get { return (float)rng.NextDouble(); } }
    }

    public static class Time
    {
        /// <summary>
        /// A plain field that something has to set; Unity's deltaTime is a read-only property that
        /// the engine updates every frame.
        /// </summary>
        public static float deltaTime;
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    // Straight lines between its keys, flat beyond the first and the last.
    public class AnimationCurve
    {
        Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float t)
        {
            if (keys.Length == 0)
            {
                return 0;
            }
            if (t <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (t <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (t - a.time) / (b.time - a.time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Writes the message to standard error, while Unity sends it to its console and log
            // file.
            Console.Error.WriteLine(message);
        }
    }

    // Art is missing: a sprite or texture is a blank placeholder with a name.
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(string name)
        {
            this.name = name;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        // Addresses asked for since the list was last cleared; nothing is opened.
        public static List<string> OpenedUrls = new List<string>();

        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name, null);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation operation = new AsyncOperation();
            Engine.RequestLoad(name, operation);
            return operation;
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }
    }

    // Floats kept in a text file, one "key<TAB>value" a line. The file is the setting
    // PLAYERPREFS_FILE, else playerprefs.txt in the user's application data folder.
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, float> values;

        public static string FilePath
        {
            get { return path ?? Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "playerprefs.txt"); }
            set { path = value; values = null; }
        }

        static Dictionary<string, float> Values()
        {
            if (values == null)
            {
                values = new Dictionary<string, float>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] parts = line.Split('\t');
                        values[parts[0]] = float.Parse(parts[1], CultureInfo.InvariantCulture);
                    }
                }
            }
            return values;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return Values().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values()[key] = value;
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, float> pair in Values())
            {
                lines.Add(pair.Key + "\t" + pair.Value.ToString("R", CultureInfo.InvariantCulture));
            }
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, lines);
        }
    }

    // Reads file:// and loopback http addresses at once; any other address is an error.
    public class WWW
    {
        static HttpClient client = new HttpClient();

        public string error;
        public string text = string.Empty;
        public Texture2D texture;
        /// <summary>
        /// True from the start because the constructor finishes the whole read before it returns;
        /// Unity's WWW loads in the background and isDone starts false.
        /// </summary>
        public bool isDone = true;

        public WWW(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                byte[] bytes;
                if (uri.IsFile)
                {
                    bytes = File.ReadAllBytes(uri.LocalPath);
                }
                else if (uri.IsLoopback && (uri.Scheme == "http" || uri.Scheme == "https"))
                {
                    HttpResponseMessage response = client.GetAsync(uri).Result;
                    response.EnsureSuccessStatusCode();
                    bytes = response.Content.ReadAsByteArrayAsync().Result;
                }
                else
                {
                    throw new IOException("Cannot reach " + uri.Host + " from here");
                }
                text = System.Text.Encoding.UTF8.GetString(bytes);
                // A texture only when the data is a PNG picture.
                if (bytes.Length > 8 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
                {
                    texture = new Texture2D(System.IO.Path.GetFileName(uri.AbsolutePath));
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }
    }
}
