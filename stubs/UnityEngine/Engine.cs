// Stand-in for Unity: the engine's values, services and attributes that the game's scripts call.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        // The direction turns by the angle between the two; the length moves linearly.
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            double la = Math.Sqrt(a.x * a.x + a.y * a.y + a.z * a.z), lb = Math.Sqrt(b.x * b.x + b.y * b.y + b.z * b.z);
            if (la < 1e-6 || lb < 1e-6) return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
            double w = Math.Acos(Math.Clamp((a.x * b.x + a.y * b.y + a.z * b.z) / (la * lb), -1, 1)), s = Math.Sin(w);
            double wa = s < 1e-6 ? 1 - t : Math.Sin((1 - t) * w) / s, wb = s < 1e-6 ? t : Math.Sin(t * w) / s;
            double len = la + (lb - la) * t;
            return new Vector3((float)((wa * a.x / la + wb * b.x / lb) * len), (float)((wa * a.y / la + wb * b.y / lb) * len), (float)((wa * a.z / la + wb * b.z / lb) * len));
        }
    }

    public struct Quaternion
    {
        /// <summary>
        /// Here identity is all zeros; Unity's is (0, 0, 0, 1).
        /// </summary>
        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public static class Mathf
    {
        public static int Abs(int value) => Math.Abs(value);
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step here: 1/targetFrameRate, or 1/60 when that is not positive. Unity measures
        /// the last frame's real time.
        /// </summary>
        public static float deltaTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 reports here, and only during the frame after an up command.
        /// </summary>
        public static bool GetMouseButtonUp(int button) => button == 0 && Player.mouseUp;
    }

    public static class Application
    {
        static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Program");
        public static string persistentDataPath { get => Directory.CreateDirectory(path).FullName; set => path = value; }
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() => Player.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    // Keeps the image's bytes; nothing is drawn.
    public class Texture2D : Texture
    {
        byte[] png = Array.Empty<byte>();
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public bool LoadImage(byte[] data)
        {
            png = data;
            // Only PNG bytes load here, and only the size is read from the header, so EncodeToPNG
            // returns the bytes as given. Unity's LoadImage also reads JPG.
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            return true;
        }

        public byte[] EncodeToPNG() => png;
    }

    public class Collider2D : Behaviour
    {
    }

    // Records the state played; a state that the scene gave an animation event sends that message at the end of the frame.
    public class Animator : Behaviour
    {
        internal string state = "";
        public Dictionary<string, string> Events { get; } = new();

        public void Play(string stateName, int layer = -1)
        {
            state = stateName;
            if (Events.TryGetValue(stateName, out var message)) Player.animationEvents.Add((this, message));
        }

        internal override string Describe() => "state " + state;
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // At the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Player.pendingScene = sceneBuildIndex;
    }
}
