// Stand-in for the Unity engine: screen, camera, input, time, random numbers, resources, stored
// preferences, GUI buttons, the Java bridge, and the assets (sprites, sound, particles), which draw
// and sound nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Fixed and host-fed values take the device's place: Screen is always 480 by 800, where Unity
    /// reports the display's own size, and Input and GUI.Button read only the press that Host holds
    /// for the current frame.
    /// </summary>
    public static class Screen
    {
        public static int width
        {
            get { return 480; }
        }

        public static int height
        {
            get { return 800; }
        }
    }

    // An orthographic camera: orthographicSize world units from the screen's centre to its top.
    public class Camera : Component
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                // Unity gives the first enabled camera tagged MainCamera; this gives the first
                // Camera found, tag or not.
                Camera[] cameras = Object.FindObjectsOfType<Camera>();
                return cameras.Length > 0 ? cameras[0] : null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = orthographicSize * 2f / Screen.height;
            return new Vector3(transform.position.x + (position.x - Screen.width / 2f) * unit,
                transform.position.y + (position.y - Screen.height / 2f) * unit, position.z);
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { return Host.pressPosition; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Host.pressed;
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    public class TextAsset : Object
    {
        public string text;

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    // Reads Resources/<path>.* beside the program.
    public static class Resources
    {
        public static Object Load(string path)
        {
            // Unlike Unity, which returns null for a missing asset, this throws when the Resources
            // folder is absent.
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*"))
            {
                return new TextAsset(File.ReadAllText(file));
            }
            return null;
        }
    }

    // Kept in a small file in the working directory, so the values last between runs.
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static Dictionary<string, int> values;

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Values().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(FileName, lines);
        }

        private static Dictionary<string, int> Values()
        {
            if (values == null)
            {
                values = new Dictionary<string, int>();
                if (File.Exists(FileName))
                {
                    foreach (string line in File.ReadAllLines(FileName))
                    {
                        string[] pair = line.Split('=');
                        values[pair[0]] = int.Parse(pair[1]);
                    }
                }
            }
            return values;
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch,
        English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic,
        Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese,
        Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        // The language of this machine's culture, Unknown where it names none.
        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                string name = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
                return Enum.TryParse(name, out language) ? language : SystemLanguage.Unknown;
            }
        }
    }

    public static class GUI
    {
        // True in the frame when a press falls in the rect; GUI y runs from the top.
        public static bool Button(Rect position, string text)
        {
            return Host.pressed && position.Contains(new Vector2(Host.pressPosition.x, Screen.height - Host.pressPosition.y));
        }
    }

    // Reaches the static methods of the C# class with the Java class's full name.
    public class AndroidJavaClass
    {
        private Type type;

        public AndroidJavaClass(string className)
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = type ?? assembly.GetType(className);
            }
        }

        public void CallStatic(string methodName, params object[] args)
        {
            type.GetMethod(methodName).Invoke(null, args);
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        private bool playing;

        /// <summary>
        /// Unity's isPlaying turns false when a clip ends; here it stays true from Play until Stop.
        /// </summary>
        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    // Alive for its duration after Play.
    public class ParticleSystem : Component
    {
        /// <summary>
        /// Unity's IsAlive depends on live particles; here it is true for one second of game time
        /// after Play.
        /// </summary>
        private const float Duration = 1f;
        private float playedAt = float.NegativeInfinity;
        private Color color;

        public struct MainModule
        {
            private ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public Color startColor
            {
                get { return system.color; }
                set { system.color = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
            playedAt = Time.time;
        }

        public bool IsAlive()
        {
            return Time.time < playedAt + Duration;
        }
    }
}
