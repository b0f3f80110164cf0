using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh world with the scene of the start and its own data folder.
public abstract class World : IDisposable
{
	protected GameObject root;

	protected World()
	{
		// A new data folder per test keeps saves apart; Restart keeps it, so a second run reads
		// what the first saved.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "platformer-tests", Guid.NewGuid().ToString());
		Restart();
	}

	// A new run: a fresh world on the same data folder.
	protected void Restart()
	{
		Host.Clear();
		// Static flags outlive a scene and are reset here before the next build.
		PlatformSelection.showSelection = true;
		GUIManager.guiShown = false;
		root = GameScene.Build();
	}

	public void Dispose() => Host.Clear();

	protected static string DataFile(string name) => Path.Combine(Application.persistentDataPath, name);

	protected static T Get<T>(string name) => GameScene.Find<T>(name);

	protected static GameObject Find(string name) => Host.Find(name);

	protected static string Text(string name) => Get<Text>(name).text;

	protected static AudioSource[] Sources(string name) => UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.gameObject.name == name).ToArray();

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Host.Frame();
	}

	protected static void Press(string button, int after = 1)
	{
		// The button is down for exactly one frame, then `after` frames run with it up.
		Input.SetButton(button, true);
		Host.Frame();
		Input.SetButton(button, false);
		Frames(after);
	}

	protected static void Hold(float axis, int frames)
	{
		Input.SetAxis("Horizontal", axis);
		Frames(frames);
		// Reset so later frames see no horizontal input.
		Input.SetAxis("Horizontal", 0);
	}

	protected static void Touch(string a, string b) => Host.Touch(Find(a), Find(b));

	// Starts straight into the game (as a second start does) and shows the logo.
	protected void ShowIntros(int platform = 0)
	{
		// Skips the platform selection; PlayerPrefs supplies the platform, and 130 frames bring up
		// the logo.
		PlatformSelection.showSelection = false;
		PlayerPrefs.SetInt("SelectedPlatform", platform);
		root.SetActive(true);
		Frames(130);
	}

	// Passes both intros and lets the camera settle on the first screen.
	protected void StartGame(int platform = 0)
	{
		ShowIntros(platform);
		// 70 frames pass the logo, then Submit passes the text and 10 frames settle: 212 frames
		// from the start.
		Press("Submit", 70);
		Press("Submit", 10);
	}

	// Moves the player to a point and waits for the camera's transition.
	protected static void MovePlayer(float x, float y, int frames = 200)
	{
		Find("Player").transform.position = new Vector3(x, y, 0);
		// The default 200 frames outlast a transition, which is still running after 30 frames.
		Frames(frames);
	}
}
