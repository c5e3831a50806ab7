// Stand-in for the UnityEngine members that the game's scripts call; Unity itself is not here.
// Objects, components and values only: Engine.cs runs the frames that Unity would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            if (activeSelf != value) Engine.Log(name + (value ? " shown" : " hidden"));
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.activeSelf && o.name == name);
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on != value) Engine.Log($"{name} {GetType().Name} {(value ? "on" : "off")}");
                on = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Run(routine);

        public static void print(object message) => Engine.Log("print: " + message);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b) => (a + b * -1).magnitude;
        public static Vector3 ClampMagnitude(Vector3 v, float max) => v.magnitude > max ? v * (max / v.magnitude) : v;
        public override string ToString() => $"({x:0.###}, {y:0.###}, {z:0.###})";
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    // Turns only about the vertical axis: the one turn the scripts make (Rotate by a multiple of up).
    public class Transform : Component
    {
        public Vector3 position;
        public float yaw;
        public Vector3 up => new Vector3(0, 1, 0);
        public void Rotate(Vector3 eulers) => yaw += eulers.y;

        public Vector3 TransformDirection(Vector3 v)
        {
            double r = yaw * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c + v.z * s), v.y, (float)(v.z * c - v.x * s));
        }
    }

    public static class Time
    {
        static float scale = 1;

        public static float timeScale
        {
            get => scale;
            set
            {
                if (scale != value) Engine.Log($"time scale {value}");
                scale = value;
            }
        }

        /// <summary>
        /// Every frame is a fixed 0.02 s times timeScale here, unlike Unity, where deltaTime is the
        /// measured frame time.
        /// </summary>
        public static float deltaTime => Engine.Step * scale;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 800 by 480, unlike Unity, which reports the real screen size.
        /// </summary>
        public static int width => 800;
        public static int height => 480;
    }

    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public Vector2 position;
        public int fingerId;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        // Set by the host: the touches on the screen and the mouse's pixel position.
        public static readonly List<Touch> touches = new List<Touch>();
        public static Vector3 mousePosition;

        // The host presses or releases a key ("z") or mouse button ("mouse0"); scripts see it in the next frame only.
        public static void Set(string button, bool pressed) => (pressed ? down : up).Add(button);

        public static bool GetKeyDown(string key) => down.Contains(key);
        public static bool GetKeyUp(string key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains("mouse" + button);
        public static bool GetMouseButtonUp(int button) => up.Contains("mouse" + button);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            touches.RemoveAll(t => t.phase == TouchPhase.Ended);
        }
    }

    public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        public static int loadedLevel => Engine.Level;
        /// <summary>
        /// Always LinuxPlayer here, unlike Unity, which reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static void LoadLevel(int index) => Engine.Request(index);
        public static void OpenURL(string url) => Engine.Log("open " + url);
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) => ints.TryGetValue(key, out var v) ? v : 0;

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
            Engine.Log($"saved {key} {value}");
        }
    }

    // Clips are blank placeholders, each a second long, in unscaled time.
    public class AudioSource : Component
    {
        int end;
        public bool isPlaying => Engine.Frames < end;

        public void Play()
        {
            end = Engine.Frames + (int)(1 / Engine.Step);
            Engine.Log($"sound {name} plays");
        }

        public void Stop()
        {
            end = 0;
            Engine.Log($"sound {name} stops");
        }
    }

    // Clips are blank placeholders, each a second long.
    public class Animation : Component
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public string clip { get; private set; }

        /// <summary>
        /// An unknown clip name gets a new state with length and speed 1 here, unlike Unity, which
        /// returns null.
        /// </summary>
        public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState();

        public void Play(string name)
        {
            clip = name;
            Engine.Log($"{this.name} plays {name}");
        }

        public void Stop() => clip = null;
    }

    public class AnimationState
    {
        public float length = 1;
        public float speed = 1;
    }

    // Moves its transform by what it is given: no collisions, no gravity.
    public class CharacterController : Component
    {
        Vector3 c = new Vector3(0, 1, 0);

        public Vector3 center
        {
            get => c;
            set
            {
                c = value;
                Engine.Log($"{name} centre {value}");
            }
        }

        public void Move(Vector3 motion) => transform.position += motion;
    }

    public class Collider : Component { }

    // Its screen box is a fifth of the screen wide and high, centred on its transform's viewport position.
    public class GUITexture : Behaviour
    {
        public bool HitTest(Vector3 screenPoint) =>
            Math.Abs(screenPoint.x / Screen.width - transform.position.x) <= 0.1f &&
            Math.Abs(screenPoint.y / Screen.height - transform.position.y) <= 0.1f;
    }

    // No renderer here: it reports the capture.
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename, int superSize) => Engine.Log($"screenshot {filename} at {superSize}x");
    }
}
