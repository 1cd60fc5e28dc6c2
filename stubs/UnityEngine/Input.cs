// Stand-in for the engine's (UnityEngine's) Input and Screen: the mouse, touches and keys, which the host sets through
// HostInput, and the screen's size.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None, Space, UpArrow, DownArrow, LeftArrow, RightArrow, LeftControl }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	/// <summary>One finger on the screen.</summary>
	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	/// <summary>
	/// The host's side of Input: a single pointer (mouse button 0, or touch 0) and the keys. What the host does between
	/// frames shows as "Down" or "Up" during exactly the next frame that Engine.Step runs.
	/// </summary>
	public static class HostInput
	{
		internal static Vector3 mouse;
		internal static int downFrame = int.MaxValue, upFrame = int.MaxValue, moveFrame = -1;
		/// <summary>The number of presses since the program started (never reset), which tells one press from the next.</summary>
		internal static int presses;
		internal static readonly Dictionary<KeyCode, int> keyDown = new Dictionary<KeyCode, int>();

		/// <summary>Puts the pointer down at a screen position (pixels, origin at the lower left).</summary>
		public static void Press(Vector2 screen)
		{
			mouse = screen;
			downFrame = Time.frameCount + 1;
			upFrame = int.MaxValue;
			presses++;
		}

		/// <summary>Moves the pointer, pressed or not.</summary>
		public static void Move(Vector2 screen)
		{
			mouse = screen;
			moveFrame = Time.frameCount + 1;
		}

		/// <summary>Lifts the pointer; when no frame ran since Press, the release shows in the frame after the press.</summary>
		public static void Release()
		{
			if (upFrame == int.MaxValue && downFrame != int.MaxValue) upFrame = System.Math.Max(Time.frameCount + 1, downFrame + 1);
		}

		/// <summary>Holds or lets go of a key.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down && !keyDown.ContainsKey(key)) keyDown[key] = Time.frameCount + 1;
			else if (!down) keyDown.Remove(key);
		}

		/// <summary>Lets go of everything (after Engine.Reset, whose frame count starts again).</summary>
		public static void Clear()
		{
			downFrame = upFrame = int.MaxValue;
			moveFrame = -1;
			keyDown.Clear();
		}
	}

	public static class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get { return HostInput.mouse; } }

		/// <summary>True while button 0 is held (from the frame of its press to the frame before its release).</summary>
		public static bool GetMouseButton(int button) { return button == 0 && Time.frameCount >= HostInput.downFrame && Time.frameCount < HostInput.upFrame; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Time.frameCount == HostInput.downFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Time.frameCount == HostInput.upFrame; }

		/// <summary>The pointer as a touch, while pressed and in the frame of its release.</summary>
		public static Touch[] touches
		{
			get
			{
				int f = Time.frameCount;
				if (f < HostInput.downFrame || f > HostInput.upFrame) return new Touch[0];
				TouchPhase phase = f == HostInput.downFrame ? TouchPhase.Began : f == HostInput.upFrame ? TouchPhase.Ended
					: f == HostInput.moveFrame ? TouchPhase.Moved : TouchPhase.Stationary;
				return new[] { new Touch { fingerId = 0, position = HostInput.mouse, phase = phase } };
			}
		}

		public static bool GetKey(KeyCode key) { int f; return HostInput.keyDown.TryGetValue(key, out f) && Time.frameCount >= f; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>Screen size in pixels, which the host may set.</summary>
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
