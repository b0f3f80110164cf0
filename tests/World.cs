using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh world with the scene of the start and its own data folder.
public abstract class World : IDisposable
{
	protected GameObject root;

	protected World()
	{
		Host.Clear();
		PlatformSelection.showSelection = true;
		GUIManager.guiShown = false;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "platformer-tests", Guid.NewGuid().ToString());
		root = GameScene.Build();
	}

	public void Dispose() => Host.Clear();

	protected static T Get<T>(string name) => GameScene.Find<T>(name);

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Host.Frame();
	}

	protected static void Press(string button, int after = 1)
	{
		Input.SetButton(button, true);
		Host.Frame();
		Input.SetButton(button, false);
		Frames(after);
	}

	protected static void Hold(float axis, int frames)
	{
		Input.SetAxis("Horizontal", axis);
		Frames(frames);
		Input.SetAxis("Horizontal", 0);
	}

	protected static void Touch(string a, string b) => Host.Touch(Host.Find(a), Host.Find(b));

	// Starts straight into the game (as a second start does), passes both intros and lets the camera settle.
	protected void StartGame()
	{
		PlatformSelection.showSelection = false;
		root.SetActive(true);
		Frames(130);
		Press("Submit", 70);
		Press("Submit", 10);
	}

	protected static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;
}
