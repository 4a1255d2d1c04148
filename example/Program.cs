// Plays the host's part for the dock scene: builds it in code, runs frames with the stand-in's
// loop, buys a weapon and sets sail.
using System;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Makes a named object with its Transform at a world position. The GameObject constructor adds
	/// it to Host's scene, so frames and GameObject.Find reach it at once.
	/// </summary>
	static Transform At(string name, float x, float y, float z)
	{
		Transform t = new GameObject(name).transform;
		t.position = new Vector3(x, y, z);
		return t;
	}

	static void Show()
	{
		foreach (GUIRecord r in GUI.record) Console.WriteLine("  " + r.kind + " \"" + r.text + "\" at " + r.rect);
	}

	// Releases the left mouse button over the button with this text, for one frame.
	static void Click(string text)
	{
		// Uses the button as the previous frame drew it. If no button has this text, FindLast
		// gives a default record whose empty rect no click can hit.
		Rect r = GUI.record.FindLast(e => e.kind == "Button" && e.text == text).rect;
		// GUI rects count y down from the top, while mousePosition counts up from the bottom, so
		// the centre is flipped. A rect at y 100 with height 40, on the 768-pixel screen that
		// Host.Reset sets, gives mouse y 648, which GUI turns back into 120, inside the rect. The
		// release is cleared again at the end of the one frame run here.
		Input.mousePosition = new Vector3(r.x + r.width / 2, Screen.height - (r.y + r.height / 2), 0);
		Input.SetMouseButtonUp(0);
		Host.Frame(0.02f);
		Console.WriteLine("clicked \"" + text + "\"");
	}

	static void Main()
	{
		Host.Reset();
		Transform player = At("player", 0, 0, 0);
		player.gameObject.AddComponent<Animation>();
		character hero = player.gameObject.AddComponent<character>();
		hero.comboTex = new Texture2D { name = "inventory" };

		Transform cameraObject = At("camera", 0, 2, -6);
		cameraObject.gameObject.AddComponent<Camera>();
		SmoothFollow follow = cameraObject.gameObject.AddComponent<SmoothFollow>();
		follow.target = player;
		follow.distance = 5;
		follow.height = 2;
		follow.mapTex = new Texture2D { name = "map" };
		follow.settingsTex = new Texture2D { name = "settings" };
		follow.BackgroundMusic = new AudioClip { name = "music" };

		Merchant0 merchant = At("merchant", 0, 0, 2).gameObject.AddComponent<Merchant0>();
		merchant.player = player;
		merchant.textTarget = At("weapons sign", -2, 2, 3);
		merchant.textTarget2 = At("cannons sign", 2, 2, 3);
		merchant.textTarget3 = At("main sail", -1.5f, -0.5f, 0);
		merchant.textTarget4 = At("anchor", 1.5f, -0.5f, 0);
		merchant.descriptions = new[] { "Cutlass", "Pistol" };
		merchant.prices = new float[] { 150, 250 };
		merchant.widths = new float[] { 120, 120 };
		merchant.purchased = new int[2];
		merchant.textTargets = new[] { At("cutlass", -1, 1, 1.5f), At("pistol", 1, 1, 1.5f) };

		// Fifty frames of 0.02 seconds make the one second reported below, and the first of them
		// also runs every Awake and Start.
		Host.Frame(0.02f, 50);
		Console.WriteLine("The dock after one second shows:");
		Show();
		Console.WriteLine("gold " + character.gold + ", weapons " + character.weapons);
		Click("150");
		Console.WriteLine("gold " + character.gold + ", weapons " + character.weapons);
		Click("Hoist the Main Sail.");
		Click("Raise Anchor.");
		Console.WriteLine("level loaded: " + Application.loadedLevelName);
	}
}
