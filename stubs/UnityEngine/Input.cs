// Stand-in of the Unity engine's Input: keys, mouse buttons and one touch at the screen centre (moved off it by
// `drag`), set by the typed commands `tap`, `key` and `drag` (Engine.Command) and updated at the start of each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static readonly List<(KeyCode key, bool press)> keyQueue = new List<(KeyCode, bool)>();
		static readonly List<bool> touchQueue = new List<bool>();
		static TouchPhase? touchPhase;

		public static bool GetKey(KeyCode key) { return held.Contains(key); }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		public static bool GetMouseButton(int button) { return GetKey(MouseKey(button)); }

		public static bool GetMouseButtonDown(int button) { return GetKeyDown(MouseKey(button)); }

		public static bool GetMouseButtonUp(int button) { return GetKeyUp(MouseKey(button)); }

		static KeyCode MouseKey(int button)
		{
			if (button < 0 || button > 6) throw new ArgumentException("Invalid mouse button index.");
			return KeyCode.Mouse0 + button;
		}

		/// <summary>Held arrow keys give -1, 0 or 1 (the stand-in does not smooth GetAxis).</summary>
		public static float GetAxisRaw(string axisName)
		{
			switch (axisName)
			{
				// Only the arrow keys count here, while Unity's default Horizontal and Vertical
				// axes also read the A/D and W/S keys and a joystick.
				case "Horizontal": return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
				case "Vertical": return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
				default: throw new ArgumentException("Input Axis " + axisName + " is not setup.\n To change the input settings use: Edit -> Project Settings -> Input");
			}
		}

		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

		/// <summary>The game pads connected: none on the stand-in device (a phone).</summary>
		public static string[] GetJoystickNames() { return new string[0]; }

		public static Vector3 mousePosition
		{
			get { return new Vector3(Screen.width / 2f + PointerOffset.x, Screen.height / 2f + PointerOffset.y, 0f); }
		}

		/// <summary>How far the pointer (touch and mouse) is from the screen centre; moved by `drag`.</summary>
		internal static Vector2 PointerOffset;

		public static int touchCount { get { return touchPhase == null ? 0 : 1; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
			return new Touch { fingerId = 0, position = mousePosition, phase = touchPhase.Value };
		}

		// ---- fed by the typed commands (Engine) -----------------------------------------------------

		/// <summary>A key goes down (or up) at the start of the next frame.</summary>
		internal static void QueueKey(KeyCode key, bool press) { keyQueue.Add((key, press)); }

		/// <summary>The touch begins (or ends) at the start of the next frame.</summary>
		internal static void QueueTouch(bool press) { touchQueue.Add(press); }

		/// <summary>Start of a frame: last frame's presses and releases are over; queued ones happen.</summary>
		internal static void BeginFrame()
		{
			down.Clear();
			up.Clear();
			// A held touch goes from Began to Stationary and stays there even while `drag` moves
			// the pointer; on a device a moving finger reports Moved.
			if (touchPhase == TouchPhase.Ended) touchPhase = null;
			else if (touchPhase == TouchPhase.Began) touchPhase = TouchPhase.Stationary;
			foreach (var (key, press) in keyQueue)
			{
				if (press) { if (held.Add(key)) down.Add(key); }
				else if (held.Remove(key)) up.Add(key);
			}
			keyQueue.Clear();
			foreach (bool press in touchQueue)
			{
				if (press) touchPhase = TouchPhase.Began;
				else if (touchPhase != null) touchPhase = TouchPhase.Ended;
			}
			touchQueue.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
			up.Clear();
			keyQueue.Clear();
			touchQueue.Clear();
			touchPhase = null;
			PointerOffset = Vector2.zero;
		}
	}

	/// <summary>
	/// Carries only fingerId, position and phase; Unity's Touch also has deltaPosition, deltaTime,
	/// tapCount, pressure and more.
	/// </summary>
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	/// <summary>
	/// Lists only part of Unity's key codes; for example, none of the per-joystick buttons such as
	/// Joystick1Button0 are here.
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Exclaim = 33,
		DoubleQuote = 34,
		Hash = 35,
		Dollar = 36,
		Ampersand = 38,
		Quote = 39,
		LeftParen = 40,
		RightParen = 41,
		Asterisk = 42,
		Plus = 43,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		Colon = 58,
		Semicolon = 59,
		Less = 60,
		Equals = 61,
		Greater = 62,
		Question = 63,
		At = 64,
		LeftBracket = 91,
		Backslash = 92,
		RightBracket = 93,
		Caret = 94,
		Underscore = 95,
		BackQuote = 96,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		Keypad0 = 256,
		Keypad1 = 257,
		Keypad2 = 258,
		Keypad3 = 259,
		Keypad4 = 260,
		Keypad5 = 261,
		Keypad6 = 262,
		Keypad7 = 263,
		Keypad8 = 264,
		Keypad9 = 265,
		KeypadPeriod = 266,
		KeypadDivide = 267,
		KeypadMultiply = 268,
		KeypadMinus = 269,
		KeypadPlus = 270,
		KeypadEnter = 271,
		KeypadEquals = 272,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		F13 = 294,
		F14 = 295,
		F15 = 296,
		Numlock = 300,
		CapsLock = 301,
		ScrollLock = 302,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		RightCommand = 309,
		RightApple = 309,
		LeftCommand = 310,
		LeftApple = 310,
		LeftWindows = 311,
		RightWindows = 312,
		AltGr = 313,
		Help = 315,
		Print = 316,
		SysReq = 317,
		Break = 318,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
		Mouse3 = 326,
		Mouse4 = 327,
		Mouse5 = 328,
		Mouse6 = 329,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333,
		JoystickButton4 = 334,
		JoystickButton5 = 335,
		JoystickButton6 = 336,
		JoystickButton7 = 337,
		JoystickButton8 = 338,
		JoystickButton9 = 339,
		JoystickButton10 = 340,
		JoystickButton11 = 341,
		JoystickButton12 = 342,
		JoystickButton13 = 343,
		JoystickButton14 = 344,
		JoystickButton15 = 345,
		JoystickButton16 = 346,
		JoystickButton17 = 347,
		JoystickButton18 = 348,
		JoystickButton19 = 349
	}
}
