// Stand-in for the Unity engine: input, prefs, randomness, logging, the plain components (camera,
// audio, animator, renderer), assets and the inspector's attributes. No window, sound or drawing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// Unity documents Random.value and the float Range as inclusive of their upper end; this
        /// stub uses NextDouble, which never reaches 1, so it never returns 1 or max.
        /// </summary>
        public static float value { get { return (float)random.NextDouble(); } }

        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        public static float Range(float min, float max) { return min + value * (max - min); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary for the running process and are never written to
        /// disk, unlike Unity, which keeps PlayerPrefs between runs.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            object v;
            return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    /// <summary>The host sets the input before a frame; a press or release shows during the next frame only.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3], pressed = new bool[3], released = new bool[3];
        static Touch[] touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return touches.Length; } }

        public static float GetAxis(string axisName)
        {
            float v;
            // An axis that was never set reads as 0 in this stub, unlike Unity, which throws an
            // ArgumentException for an axis that is not set up.
            return axes.TryGetValue(axisName, out v) ? v : 0;
        }

        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }
        public static Touch GetTouch(int index) { return touches[index]; }

        /// <summary>Host: holds an axis at a value.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        /// <summary>Host: presses or releases a mouse button.</summary>
        public static void SetMouseButton(int button, bool isDown)
        {
            if (held[button] != isDown)
            {
                held[button] = isDown;
                (isDown ? pressed : released)[button] = true;
            }
        }

        /// <summary>Host: the touches on the screen.</summary>
        public static void SetTouches(params Touch[] current) { touches = current; }

        internal static void BeginFrame()
        {
            for (int i = 0; i < held.Length; i++)
            {
                down[i] = pressed[i];
                up[i] = released[i];
                pressed[i] = released[i] = false;
            }
        }

        internal static void EndFrame()
        {
            Array.Clear(down, 0, down.Length);
            Array.Clear(up, 0, up.Length);
        }

        internal static void Reset()
        {
            axes.Clear();
            foreach (var a in new[] { held, down, up, pressed, released })
            {
                Array.Clear(a, 0, a.Length);
            }
            touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, settable values with no window behind them, unlike Unity, where
        /// Screen.width and height are read-only and follow the actual screen.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return Engine.components.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")); }
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Both play calls only set isPlaying to true, and nothing here ever sets it back to false,
        /// whereas in Unity it turns false once playback ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip clip) { isPlaying = true; }
    }

    public class Animator : Behaviour
    {
        [NonSerialized]
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float GetFloat(string name)
        {
            object v;
            return parameters.TryGetValue(name, out v) ? (float)v : 0;
        }

        public bool GetBool(string name)
        {
            object v;
            return parameters.TryGetValue(name, out v) && (bool)v;
        }

        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        /// <summary>
        /// A trigger stays true until it is set again, unlike Unity, where a trigger is reset once
        /// a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>Linear between the keys, clamped at the ends.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    var a = keys[i - 1];
                    var b = keys[i];
                    // Interpolation here is a straight line between keys, unlike Unity, which
                    // interpolates with each key's tangents, so results match only where those
                    // tangents are linear.
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }
}
