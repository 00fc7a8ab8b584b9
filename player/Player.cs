// Does the Unity player's part on the engine's stand-in: loads scenes by name, calls each
// behaviour's Awake once, Update every frame and OnDestroy when its scene ends, and holds keys as
// a script on standard input says. A line "<frames> [KeyCode ...]" holds those keys for that
// many frames; "show" prints the active root objects, the screen's stand-in.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Player
{
	static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

	public static void Main(string[] args)
	{
		Load(args.Length > 0 ? args[0] : "Maker");
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			if (words[0] == "show") {
				Show();
				continue;
			}
			Input.heldKeys.Clear();
			for (int i = 1; i < words.Length; i++) {
				Input.heldKeys.Add(Enum.Parse<KeyCode>(words[i]));
			}
			int frames = int.Parse(words[0]);
			for (int frame = 0; frame < frames; frame++) {
				if (RunFrame() == false) {
					return;
				}
			}
		}
	}

	/// <summary>
	/// One frame: sleeps 17 ms, so the scripts' own "> 16 ms" gate lets exactly one tick through,
	/// then calls every Update. Returns false once the scripts quit.
	/// </summary>
	static bool RunFrame()
	{
		Thread.Sleep(17);
		foreach (MonoBehaviour behaviour in behaviours) {
			Call(behaviour, "Update");
		}
		if (Application.quitRequested) {
			Unload();
			Console.WriteLine("quit");
			return false;
		}
		if (Application.requestedLevel != null) {
			Load(Application.requestedLevel);
		}
		return true;
	}

	static void Load(string scene)
	{
		Application.requestedLevel = null;
		Unload();
		GameObject.sceneObjects.Clear();
		switch (scene) {
		case "Maker":
			behaviours.Add(GameObject.Find("ScnMaker").GetComponent<ScnMaker>());
			break;
		case "Title":
			behaviours.Add(GameObject.Find("ScnTitle").GetComponent<ScnTitle>());
			behaviours.Add(GameObject.Find("MyMapr").GetComponent<MyMapr>());
			break;
		case "Stage":
			behaviours.Add(GameObject.Find("ScnStage").GetComponent<ScnStage>());
			break;
		case "End":
			behaviours.Add(GameObject.Find("ScnEnd").GetComponent<ScnEnd>());
			break;
		default:
			throw new ArgumentException("no scene " + scene);
		}
		Console.WriteLine("scene " + scene);
		foreach (MonoBehaviour behaviour in behaviours) {
			Call(behaviour, "Awake");
		}
	}

	/// <summary>
	/// A load or quit destroys the scene's behaviours.
	/// </summary>
	static void Unload()
	{
		foreach (MonoBehaviour behaviour in behaviours) {
			Call(behaviour, "OnDestroy");
		}
		behaviours.Clear();
	}

	/// <summary>
	/// Unity calls the scripts' private Awake, Update and OnDestroy by name, where a script has them.
	/// </summary>
	static void Call(MonoBehaviour behaviour, string method)
	{
		MethodInfo found = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (found != null) {
			found.Invoke(behaviour, null);
		}
	}

	static void Show()
	{
		foreach (GameObject obj in GameObject.sceneObjects) {
			if (obj.active) {
				Vector3 p = obj.transform.position;
				Console.WriteLine("{0} at {1:0.##} {2:0.##} {3:0.##} turned {4:0.##}", obj.name, p.x, p.y, p.z, obj.transform.eulerAngles.y);
			}
		}
	}
}
