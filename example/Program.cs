/*
 * Drives the scene from standard input until it ends. Each line either reports two named objects
 * meeting or parting, or holds the listed keys for a number of frames. After every line, the line
 * is echoed and a one-line state summary is printed. Keys are set on the input stub before the
 * frames and cleared after them, so nothing stays held into the next line. Describe names the
 * screen by checking named objects in a fixed order. Once the game branch is active, it appends
 * counters, positions and the loudest looping music clip.
 */
using System;
using System.Linq;
using UnityEngine;

// The host: builds the scene, then runs frames for the keys read from standard input, a line at a time:
//   "Right Jump 30" holds Right and Jump for 30 frames, "60" runs 60 frames with nothing held,
//   "touch A B" and "part A B" make the objects named A and B meet or part.
public static class Program
{
	static readonly string[] buttons = { "Jump", "Fire1", "Submit", "Cancel" };

	public static void Main(string[] args)
	{
		if (args.Length > 0)
			Application.persistentDataPath = args[0];
		GameScene.Build().SetActive(true);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			if (words[0] == "touch" || words[0] == "part")
			{
				GameObject a = Host.Find(words[1]), b = Host.Find(words[2]);
				if (a == null || b == null)
					Console.WriteLine("  no object named " + (a == null ? words[1] : words[2]));
				else if (words[0] == "touch")
					Host.Touch(a, b);
				else
					Host.Part(a, b);
			}
			else
			{
				// The last word is the frame count and the rest are held keys: "Right Jump 30"
				// holds Right and Jump for 30 frames; a last word that is not a number makes
				// int.Parse throw.
				int frames = int.Parse(words[words.Length - 1]);
				string[] keys = words.Take(words.Length - 1).ToArray();
				// Right wins when both Right and Left are given.
				Input.SetAxis("Horizontal", keys.Contains("Right") ? 1 : keys.Contains("Left") ? -1 : 0);
				foreach (string button in buttons)
					Input.SetButton(button, keys.Contains(button));
				for (int i = 0; i < frames; i++)
					Host.Frame();
				Input.SetAxis("Horizontal", 0);
				foreach (string button in buttons)
					Input.SetButton(button, false);
			}
			Console.WriteLine("> " + line);
			Console.WriteLine("  " + Describe());
		}
	}

	public static string Describe()
	{
		PlatformSelection selection = GameScene.Find<PlatformSelection>("Selection");
		string screen = "game";
		// The first active match wins, so the continue text outranks the new-game text and the
		// logo that share its canvas.
		if (Host.Find("ContinueText").activeInHierarchy)
			screen = "continue";
		else if (Host.Find("NewGameText").activeInHierarchy)
			screen = "new game";
		else if (Host.Find("IntroLogo").activeInHierarchy)
			screen = "logo";
		else if (Host.Find("IntroText").activeInHierarchy)
			screen = "intro";
		else if (Host.Find("Platforms").activeInHierarchy)
			screen = "selection: " + selection.platforms[selection.selectedIndex] + (selection.notAvailableText.color.a > 0 ? " (not available)" : "");
		else if (GUIManager.guiShown && Host.Find("MapPanel").activeSelf)
			screen = "game, map shown";
		if (!Host.Find("Game").activeSelf)
			return "screen: " + screen;
		// Of the looping sources playing with some volume, the loudest names the music; if there
		// are none, the summary says none.
		AudioSource music = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying && s.loop && s.volume > 0).OrderByDescending(s => s.volume).FirstOrDefault();
		return "screen: " + screen
			+ " | coins " + GameScene.Find<GUIManager>("GUI").coinsCounter.text
			+ " gems " + GameScene.Find<GUIManager>("GUI").gemsCounter.text
			+ " bullets " + GameScene.Find<GUIManager>("GUI").bulletsCounter.text
			+ " | player " + Host.Find("Player").transform.position
			+ " camera " + Host.Find("GameCamera").transform.position
			+ " | scorpion " + Host.Find("Scorpion").transform.position + (GameScene.Find<Collider2D>("Scorpion").enabled ? "" : " dead")
			+ " wall " + (GameScene.Find<Destructible>("Wall").isBroken ? "broken" : "standing")
			+ " plate wall " + Host.Find("PlateWall").transform.position
			+ " platform " + Host.Find("MovingPlatform").transform.position
			+ " on/off " + (GameScene.Find<Collider2D>("PlatformOnOff").enabled ? "on" : "off")
			+ " arrow " + Host.Find("Arrow").transform.position
			+ " | music " + (music == null ? "none" : music.clip.name);
	}
}
