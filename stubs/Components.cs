// Stand-in for the engine's camera, screen, input, sound, rendering, animation, logging and
// PlayerPrefs, written from the scripts' calls. There is no device: sound and pictures are kept as
// state that the host can print.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                var go = Engine.objects.FirstOrDefault(o => o.Live && o.tag == "MainCamera" && o.GetComponent<Camera>() is Camera c && c.enabled);
                return go ? go.GetComponent<Camera>() : null;
            }
        }

        /// <summary>Orthographic: the camera's position is the screen's centre, orthographicSize half its height.</summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            // The projection is always orthographic with the camera looking along +z, so the
            // camera's rotation and the orthographic flag are ignored, where Unity handles both.
            // At 1280 pixels high and size 5, one unit is 1280 / 10 = 128 pixels.
            float pixelsPerUnit = Screen.height / (2f * orthographicSize);
            Vector3 d = world - transform.position;
            return new Vector3(Screen.width / 2f + d.x * pixelsPerUnit, Screen.height / 2f + d.y * pixelsPerUnit, d.z);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        /// <summary>
        /// The new size applies at once and the fullscreen argument is ignored; Unity applies a
        /// resolution change only when the current frame ends.
        /// </summary>
        public static void SetResolution(int _width, int _height, bool fullscreen) { width = _width; height = _height; }
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host reads it and ends.</summary>
        public static bool quitRequested { get; internal set; }
        public static void Quit() { quitRequested = true; }
    }

    public enum KeyCode { None, Escape, N, P, LeftControl }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>The host sets what is held and where the pointer is; down and up last one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static bool mouseHeld, mouseLast, mouseDown, fireLast, fireUp;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException(nameof(index), "no touch screen"); }

        public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) held.Add(key); else held.Remove(key); }
        public static void SetMouse(bool isHeld, Vector3 position) { mouseHeld = isHeld; mousePosition = position; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        /// <summary>
        /// Only "Fire1" is known, and it is held while mouse button 0 or left Ctrl is held. Any
        /// other name gives false, where Unity reads buttons from its input settings and throws for
        /// one that is not set up.
        /// </summary>
        public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" && fireUp; }

        static bool Fire { get { return mouseHeld || held.Contains(KeyCode.LeftControl); } }

        internal static void NewFrame()
        {
            down.Clear(); down.UnionWith(held.Except(last));
            up.Clear(); up.UnionWith(last.Except(held));
            last.Clear(); last.UnionWith(held);
            mouseDown = mouseHeld && !mouseLast;
            mouseLast = mouseHeld;
            fireUp = fireLast && !Fire;
            fireLast = Fire;
        }

        internal static void Reset()
        {
            held.Clear(); last.Clear(); down.Clear(); up.Clear();
            mouseHeld = mouseLast = mouseDown = fireLast = fireUp = false;
            mousePosition = Vector3.zero;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string _name, float _length) { name = _name; length = _length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;
        public bool isPlaying { get; private set; }
        /// <summary>The last clip given to PlayOneShot.</summary>
        public AudioClip lastOneShot { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop and time never advances, unlike Unity, where a clip that
        /// does not loop stops at its end.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip _clip) { lastOneShot = _clip; }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class Sprite : Object
    {
        public Sprite(string _name) { name = _name; }
    }
    public class Material : Object
    {
        public Material(string _name) { name = _name; }
    }
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string _text) { text = _text; }
    }

    public class Renderer : Behaviour { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class ParticleSystemRenderer : Renderer
    {
        public Material material;
    }
    public class LineRenderer : Renderer
    {
        readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    /// <summary>A play stops by itself after its duration.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        float stopAt = float.NegativeInfinity;
        public bool isStopped { get { return Time.time >= stopAt; } }
        public void Play() { stopAt = Time.time + duration; }
        public void Stop() { stopAt = float.NegativeInfinity; }
    }

    /// <summary>Keeps the state it was told to play, its time and its float parameters.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public float speed = 1f;
        public int stateHash { get; private set; }
        public float normalizedTime { get; private set; }

        public static int StringToHash(string _name) { return _name.Aggregate(17, (h, c) => unchecked(h * 31 + c)); }
        public void Play(string stateName, int layer, float _normalizedTime) { Play(StringToHash(stateName), layer, _normalizedTime); }
        public void Play(int _stateHash, int layer, float _normalizedTime) { stateHash = _stateHash; normalizedTime = _normalizedTime; }
        /// <summary>
        /// normalizedTime grows by seconds times speed, with no clip length, so at speed 1 it
        /// reaches 1 after one second; Unity's normalized state time counts lengths of the playing
        /// clip.
        /// </summary>
        public void Update(float deltaTime) { normalizedTime += deltaTime * speed; }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(int id) { return floats.TryGetValue(id, out var v) ? v : 0f; }
    }

    public class Canvas : Behaviour { }
    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    /// <summary>Keeps its values in one file in the working folder, read back on the next run.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FileName))
                    foreach (var parts in File.ReadAllLines(FileName).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                    {
                        string v = Uri.UnescapeDataString(parts[2]);
                        values[Uri.UnescapeDataString(parts[1])] = parts[0] == "i" ? int.Parse(v) : parts[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
                    }
                return values;
            }
        }

        /// <summary>
        /// Every change rewrites the whole file at once; Unity writes its preferences on quit or on
        /// Save.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            File.WriteAllLines(FileName, Values.Select(p =>
                (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture))));
        }
    }
}
