// The player: does the engine's part for PlaneScript and no more. It loads scene 0 (Camera.main and
// one object with MeshFilter, Renderer and PlaneScript) and calls Start, then runs one frame per line
// of standard input: sets Input from the line, calls Update then OnGUI, and prints on one line what
// OnGUI drew and the plane's forward and up. Lines: "click <button text>", "mouse <dx> <dy>" (button 0
// held), "touch <x> <y> [<x> <y>]" (one or two fingers), "escape", or empty for no input.
// Its argument is the platform: WindowsPlayer when none, WindowsEditor, Android or IPhonePlayer.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Player
{
	public static PlaneScript LoadScene()
	{
		Camera.main = new Camera(new Vector3(0, 0, -150), 60, 0.3f, 300);
		GameObject plane = new GameObject();
		plane.AddComponent<MeshFilter>();
		plane.AddComponent<Renderer>();
		PlaneScript script = plane.AddComponent<PlaneScript>();
		Call(script, "Start");
		Console.WriteLine("texture: " + script.GetComponent<Renderer>().material.mainTexture?.name);
		return script;
	}

	// The engine calls a script's Start, Update and OnGUI by name, private as they are.
	static void Call(PlaneScript script, string method)
	{
		typeof(PlaneScript).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(script, null);
	}

	static string Show(Vector3 v) => $"({v.x:F4}, {v.y:F4}, {v.z:F4})";

	static void Main(string[] args)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Application.platform = args.Length > 0 ? Enum.Parse<RuntimePlatform>(args[0]) : RuntimePlatform.WindowsPlayer;
		PlaneScript plane = LoadScene();
		string line;
		while (!Application.quitting && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string command = words.FirstOrDefault();
			Input.click = command == "click" ? string.Join(" ", words.Skip(1)) : null;
			Input.escape = command == "escape";
			Input.mouseButton0 = command == "mouse";
			Input.mouseX = Input.mouseButton0 ? float.Parse(words[1]) : 0;
			Input.mouseY = Input.mouseButton0 ? float.Parse(words[2]) : 0;
			// A finger's deltaPosition is its move since the previous frame, zero on its first.
			Touch[] previous = Input.touches;
			Input.touches = new Touch[command == "touch" ? (words.Length - 1) / 2 : 0];
			for (int i = 0; i < Input.touches.Length; i++)
			{
				Vector2 position = new Vector2(float.Parse(words[1 + 2 * i]), float.Parse(words[2 + 2 * i]));
				Vector2 from = i < previous.Length ? previous[i].position : position;
				Input.touches[i].position = position;
				Input.touches[i].deltaPosition = new Vector2(position.x - from.x, position.y - from.y);
			}
			Call(plane, "Update");
			Call(plane, "OnGUI");
			Console.WriteLine(string.Join(" ", GUI.drawn) + " | forward " + Show(plane.transform.forward) + " up " + Show(plane.transform.up));
			GUI.drawn.Clear();
			if (Application.levelToLoad != null)
			{
				Application.levelToLoad = null;
				plane = LoadScene();
			}
		}
	}
}
