// Stand-in for UnityEngine's Input and KeyCode: keys and mouse as the host sets them, edges per frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Escape = 27,
		Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha7 = 55,
		A = 97, B = 98, D = 100, E = 101, F = 102, G = 103, K = 107, L = 108, N = 110, O = 111, P = 112,
		Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120,
		RightShift = 303, LeftShift = 304,
	}

	public static class Input
	{
		static readonly object __lock = new object();
		static readonly HashSet<KeyCode> __pendingKeys = new HashSet<KeyCode>();
		static readonly Queue<(Vector3 pos, bool pressed)> __pendingMouse = new Queue<(Vector3, bool)>();
		static HashSet<KeyCode> __held = new HashSet<KeyCode>(), __down = new HashSet<KeyCode>(), __up = new HashSet<KeyCode>();
		static bool __mouseHeld, __mouseDown, __mouseUp;
		static Vector3 __mousePosition;

		// HOST API: k is down on the next frame, held for that frame, up on the frame after.
		public static void HostKey(KeyCode k)
		{
			lock (__lock) __pendingKeys.Add(k);
		}

		// HOST API: mouse position and left button from the next frame on; each call is one frame's
		// state, so a press and a release queued together make a one-frame click.
		public static void HostMouse(Vector3 screenPos, bool pressed)
		{
			lock (__lock) __pendingMouse.Enqueue((screenPos, pressed));
		}

		// Called at the start of each frame.
		internal static void NewFrame()
		{
			lock (__lock)
			{
				var held = new HashSet<KeyCode>(__pendingKeys);
				__pendingKeys.Clear();
				__down = new HashSet<KeyCode>(held);
				__up = new HashSet<KeyCode>(__held);
				__up.ExceptWith(held);
				__held = held;

				bool wasHeld = __mouseHeld;
				if (__pendingMouse.Count > 0)
				{
					var m = __pendingMouse.Dequeue();
					__mousePosition = m.pos;
					__mouseHeld = m.pressed;
				}
				__mouseDown = __mouseHeld && !wasHeld;
				__mouseUp = !__mouseHeld && wasHeld;
			}
		}

		// Forgets all input (the host's Reset).
		internal static void Clear()
		{
			lock (__lock)
			{
				__pendingKeys.Clear(); __pendingMouse.Clear();
				__held.Clear(); __down.Clear(); __up.Clear();
				__mouseHeld = __mouseDown = __mouseUp = false;
				__mousePosition = Vector3.zero;
			}
		}

		public static bool GetKey(KeyCode k) => __held.Contains(k);
		public static bool GetKeyDown(KeyCode k) => __down.Contains(k);
		public static bool GetKeyUp(KeyCode k) => __up.Contains(k);

		public static Vector3 mousePosition => __mousePosition;
		public static bool GetMouseButton(int button) => button == 0 && __mouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && __mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && __mouseUp;
	}
}
