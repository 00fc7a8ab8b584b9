// Stands in for the Unity engine, which these machines lack: keyboard input and the player's
// application requests, which the host (player/ or a test) sets and reads.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The keys InputReader polls.
	/// </summary>
	public enum KeyCode
	{
		UpArrow, DownArrow, LeftArrow, RightArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public static class Input
	{
		/// <summary>
		/// The keys the host holds down.
		/// </summary>
		public static HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key)
		{
			return heldKeys.Contains(key);
		}
	}

	public static class Application
	{
		/// <summary>
		/// The scene the scripts asked for, or null; the host loads it and clears this.
		/// </summary>
		public static string requestedLevel;
		public static bool quitRequested;

		public static void LoadLevel(string name)
		{
			requestedLevel = name;
		}

		public static void Quit()
		{
			quitRequested = true;
		}
	}
}
