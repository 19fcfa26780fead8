// Stand-in for Unity's static services: Time (a fixed 1/30 s frame step), Debug (the console),
// Application, Screen, Input (touches that the host feeds), Handheld, and the attributes.
using System;

namespace UnityEngine
{
    public class Time
    {
        public const float step = 1f / 30f;
        private static float _timeScale = 1;

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value; }
        }

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; internal set; }

        /// <summary>
        /// Every frame lasts exactly one step, so deltaTime never follows real elapsed time as it
        /// does in Unity.
        /// </summary>
        internal static void Advance()
        {
            unscaledDeltaTime = step;
            deltaTime = step * _timeScale;
            time += deltaTime;
            unscaledTime += step;
        }

        internal static void Reset()
        {
            _timeScale = 1;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            frameCount = 0;
        }
    }

    public class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public class Application
    {
        /// <summary>Set by the host; tests use a temporary folder.</summary>
        public static string persistentDataPath { get; set; } = System.IO.Path.GetTempPath();
    }

    public sealed class Screen
    {
        /// <summary>
        /// Settable here, unlike Unity, where Screen.width and height are read-only.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Input
    {
        /// <summary>The touches of the current frame; the host sets them before each frame.</summary>
        public static Touch[] touches { get; set; } = new Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }

    public class Handheld
    {
        /// <summary>
        /// Only writes a log line; Unity vibrates the device.
        /// </summary>
        public static void Vibrate()
        {
            Debug.Log("Handheld.Vibrate");
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public sealed class MultilineAttribute : PropertyAttribute
    {
        public MultilineAttribute(int lines)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
