// A plain stand-in for the Unity engine, which is not on this machine: only the members that
// src/script.cs and the start (example/Program.cs) call. It draws nothing; the start prints the
// screen as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b) {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color white => new Color(1, 1, 1);
    }

    public class Transform {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;
    }

    public class Component {
        public Transform transform { get; } = new Transform();
    }

    public class MonoBehaviour : Component {
    }

    public class Camera : Component {
        public float orthographicSize = 5;
    }

    public class GameObject {
        public Transform transform { get; } = new Transform();
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) {
            activeSelf = value;
        }
    }

    /// <summary>The window's size in pixels, set by the start.</summary>
    public static class Screen {
        public static int width;
        public static int height;
    }

    public static class Random {
        static readonly System.Random generator = new System.Random();

        /// <summary>Uniform between min and max, both ends included.</summary>
        public static float Range(float min, float max) {
            return min + (max - min) * (float)(generator.Next() / (double)(int.MaxValue - 1));
        }
    }

    /// <summary>
    /// Kept in a plain text file, one "key TAB value" a line, so that it survives a restart: the
    /// file named by PLAYERPREFS_PATH, else PlayerPrefs.txt in the user's settings folder.
    /// </summary>
    public static class PlayerPrefs {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values() {
            string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
            if (string.IsNullOrEmpty(path)) {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "script", "PlayerPrefs.txt");
            }
            path = Path.GetFullPath(path);
            if (path != loadedFrom) {
                values = new Dictionary<string, string>();
                if (File.Exists(path)) {
                    foreach (string line in File.ReadAllLines(path)) {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) {
                            values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
                loadedFrom = path;
            }
            return values;
        }

        /// <summary>
        /// Every Set writes the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Set(string key, string value) {
            Values()[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllLines(loadedFrom, values.Select(pair => pair.Key + "\t" + pair.Value));
        }

        public static bool HasKey(string key) {
            return Values().ContainsKey(key);
        }

        public static int GetInt(string key) {
            int.TryParse(GetString(key), out int value);
            return value;
        }

        public static void SetInt(string key, int value) {
            Set(key, value.ToString());
        }

        public static string GetString(string key) {
            return Values().TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value) {
            Set(key, value);
        }
    }

    public static class Application {
        /// <summary>Set by Quit; the start's loop ends on it.</summary>
        public static bool QuitRequested;

        /// <summary>
        /// Only prints the address, where Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) {
            Console.WriteLine("(no browser here) would open " + url);
        }

        /// <summary>
        /// Only sets the flag, which the start's loop checks. Unity ends the player.
        /// </summary>
        public static void Quit() {
            QuitRequested = true;
        }
    }
}

namespace UnityEngine.UI {
    public class Image {
        public Color color = Color.white;
    }

    public class Text : Component {
        public string text = "";
        public Color color;
    }

    public class Button : Component {
        public Image image = new Image();
    }
}
