using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's scene, keys and output are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Plays the host's part for the tests: a fresh scene, held keys, and what was printed.
	/// </summary>
	static class Host
	{
		static StringWriter output;

		public static void NewScene()
		{
			GameObject.sceneObjects.Clear();
			Input.heldKeys.Clear();
			Application.requestedLevel = null;
			Application.quitRequested = false;
			output = new StringWriter();
			Console.SetOut(output);
		}

		public static void Hold(params KeyCode[] keys)
		{
			Input.heldKeys = new HashSet<KeyCode>(keys);
		}

		/// <summary>
		/// The sounds played since NewScene, in order.
		/// </summary>
		public static List<string> Sounds()
		{
			return output.ToString().Split('\n').Where(l => l.StartsWith("sound ")).Select(l => l.Substring(6).Trim()).ToList();
		}

		public static string Printed()
		{
			return output.ToString();
		}

		public static Transform Object(string name)
		{
			return GameObject.sceneObjects.Single(o => o.name == name).transform;
		}
	}
}
