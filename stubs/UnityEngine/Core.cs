// Stand-in for the Unity engine's static services: time, input set by the host, screen, application,
// console log, and the inspector attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			deltaTime = 0;
			time = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum KeyCode { None, Escape }

	/// <summary>
	/// Mouse and keys as the host sets them before a frame: SetMouse holds or releases the button,
	/// PressKey presses a key for the next frame.
	/// </summary>
	public static class Input
	{
		static bool s_Held, s_WasHeld, s_Down, s_Up;
		static readonly HashSet<KeyCode> s_KeysPressed = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }
		public static bool multiTouchEnabled { get; set; }

		public static void SetMouse(Vector3 screenPosition, bool held)
		{
			mousePosition = screenPosition;
			s_Held = held;
		}

		public static void PressKey(KeyCode key) { s_KeysPressed.Add(key); }

		/// <summary>
		/// Only the left button (0) is modelled; other buttons always read false here, unlike
		/// Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
		public static bool GetMouseButton(int button) { return button == 0 && s_Held; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

		internal static void BeginFrame()
		{
			s_Down = s_Held && !s_WasHeld;
			s_Up = !s_Held && s_WasHeld;
			s_KeysDown.Clear();
			s_KeysDown.UnionWith(s_KeysPressed);
			s_KeysPressed.Clear();
		}

		internal static void EndFrame() { s_WasHeld = s_Held; }

		internal static void Reset()
		{
			s_Held = s_WasHeld = s_Down = s_Up = false;
			s_KeysPressed.Clear();
			s_KeysDown.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width = 1080;
		/// <summary>
		/// Fixed at 1080 by 1920 unless the host sets them, where Unity reports the real display.
		/// </summary>
		public static int height = 1920;
		public static int sleepTimeout;
	}

	public enum SystemLanguage { English, French, Italian, German, Spanish, Portuguese, Russian, Chinese, ChineseSimplified, Japanese, Unknown }

	public static class Application
	{
		public static int targetFrameRate;
		/// <summary>
		/// Fixed to English unless the host sets it, where Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent-data");

		/// <summary>
		/// Only logs the URL; Unity would open it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Open URL: " + url); }

		public static void Quit() { Engine.QuitApplication(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
