/*
 * Checks platform selection and the start-up intros: choosing, wrapping, the demo limit, settings
 * saved and read back, per-platform display and audio set-up, and the selection music.
 * ShowSelection runs with selection on. Simulate and ShowIntros skip it, using a platform index
 * stored in PlayerPrefs that also picks the entry in platformCameras.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Platform = SimulatedPlatform.VirtualPlatform;

public class SelectionTests : World
{
	PlatformSelection Selection => Get<PlatformSelection>("Selection");

	/// <summary>
	/// Forty frames into the intro, Submit skips it, and 80 frames let the platform list appear.
	/// </summary>
	void ShowSelection()
	{
		root.SetActive(true);
		Frames(40);
		Press("Submit", 80);
	}

	/// <summary>
	/// One frame of axis input moves the selection one step, and 40 frames let it settle.
	/// </summary>
	void Move(float axis)
	{
		Hold(axis, 1);
		Frames(40);
	}

	[Fact]
	public void ChoosingAPlatformSavesItAndStartsTheGameOnIt()
	{
		ShowSelection();
		Assert.False(Find("IntroText").activeSelf);
		Move(1);
		Assert.Equal("The SomeToyAdvanced platform.", Text("Description"));
		// Submitting stores index 1 in PlayerPrefs and settings.dat, then starts the game on that
		// platform with its logo.
		Press("Submit", 150);
		Assert.Equal(1, PlayerPrefs.GetInt("SelectedPlatform"));
		Assert.True(File.Exists(DataFile("settings.dat")));
		Assert.True(Find("Game").activeSelf);
		Assert.Equal(Platform.SomeToyAdvanced, Get<SimulatedPlatform>("GameCamera").selectedPlatform);
		Assert.True(Find("IntroLogo").activeSelf);
	}

	[Fact]
	public void IntroFadesToTheSelectionAfterItsTime()
	{
		root.SetActive(true);
		// Left alone, the intro text is still up at 360 frames and has given way to the platform
		// list by 420.
		Frames(360);
		Assert.True(Find("IntroText").activeSelf);
		Frames(60);
		Assert.False(Find("IntroText").activeSelf);
		Assert.True(Find("Platforms").activeSelf);
	}

	[Fact]
	public void SelectionWrapsRoundAtBothEnds()
	{
		ShowSelection();
		// Left from index 0 wraps to 6, the last of the seven platforms, and right from 6 wraps
		// back to 0.
		Move(-1);
		Assert.Equal(6, Selection.selectedIndex);
		Assert.Equal("The Emulator platform.", Text("Description"));
		Move(1);
		Assert.Equal(0, Selection.selectedIndex);
	}

	[Fact]
	public void InTheDemoAPlatformOutsideItCannotStart()
	{
		Selection.isDemo = true;
		ShowSelection();
		Move(1);
		// In the demo, index 1 shows NotAvailable at full alpha and Submit does nothing. Index 2
		// can start, and the demo writes no settings.dat.
		Assert.Equal(1, Get<Text>("NotAvailable").color.a);
		Press("Submit", 150);
		Assert.False(Find("Game").activeSelf);
		Move(1);
		Assert.Equal(0, Get<Text>("NotAvailable").color.a);
		Press("Submit", 150);
		Assert.True(Find("Game").activeSelf);
		Assert.False(File.Exists(DataFile("settings.dat")));
	}

	[Fact]
	public void SettingsAreReadBackAtTheNextStartAndDefaultsStandWithout()
	{
		ShowSelection();
		Assert.Equal(0, Selection.selectedIndex);
		Assert.False(Selection.audioMixer.GetFloat("SoundVol", out float _));
		// Four 4-byte ints. The assertions expect the third back as selectedIndex 2 and the
		// fourth, at offset 12, as randomizeSeed 1, with the mixer's sound and music volumes at
		// -80 and -10.
		using (BinaryWriter writer = new BinaryWriter(File.OpenWrite(DataFile("settings.dat"))))
		{
			writer.Write(0);
			writer.Write(3);
			writer.Write(2);
			writer.Write(1);
		}
		Restart();
		ShowSelection();
		Assert.Equal(2, Selection.selectedIndex);
		Selection.audioMixer.GetFloat("SoundVol", out float sound);
		Selection.audioMixer.GetFloat("MusicVol", out float music);
		Assert.Equal((-80f, -10f, 1), (sound, music, GameProgress.randomizeSeed));
	}

	/// <summary>
	/// Each call is a new run at 1280 by screenHeight that goes straight through the intros on the
	/// given platform.
	/// </summary>
	SimulatedPlatform Simulate(Platform platform, int screenHeight = 1080)
	{
		Restart();
		Screen.SetResolution(1280, screenHeight, true);
		ShowIntros((int)platform);
		return Get<SimulatedPlatform>("GameCamera");
	}

	[Fact]
	public void SimulatedPlatformSetsUpTheChosenMachine()
	{
		SimulatedPlatform simulation = Simulate(Platform.SomeToyAdvanced);
		Assert.True(simulation.shadowDisplay.activeSelf && simulation.guiShadowDisplay.activeSelf);
		Assert.False(simulation.interlaceCamera.activeSelf);
		Assert.Equal(new[] { false, true, false, false, false, false, false }, simulation.platformCameras.Select(c => c.transform.parent.gameObject.activeSelf));
		Assert.Equal(simulation.bgColors[1], simulation.GetComponent<Camera>().backgroundColor);
		Assert.Same(simulation.materials[1], simulation.display.GetComponent<Renderer>().material);
		Assert.Same(simulation.guiMaterials[1], simulation.guiDisplay.GetComponent<Renderer>().material);
		Assert.False(simulation.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled);
		simulation.masterAudio.GetFloat("SfxPitch", out float pitch);
		Assert.Equal(1f, pitch);
		Assert.Equal(5, simulation.platformCameras[1].orthographicSize);

		simulation = Simulate(Platform.BlackWhiteTV);
		Assert.False(simulation.shadowDisplay.activeSelf);
		Assert.True(simulation.interlaceCamera.activeSelf);
		Assert.Same(simulation.interlaceSprites[3], simulation.interlace.GetComponent<SpriteRenderer>().sprite);
		simulation.masterAudio.GetFloat("SfxPitch", out pitch);
		Assert.Equal(0.8f, pitch);

		simulation = Simulate(Platform.InvertedGreenPC);
		Assert.True(simulation.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled);
		Assert.True(simulation.guiScreenCamera.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled);

		// On a 720-pixel screen the Maple camera's orthographic size is 360, half the height, and
		// it sits 180 below, half of that. The Emulator's offset is 180 divided by 1.75, and
		// ColorNSBOS has no offset.
		simulation = Simulate(Platform.Maple, 720);
		Assert.Equal(360, simulation.platformCameras[2].orthographicSize);
		Assert.Equal(-180, simulation.platformCameras[2].transform.localPosition.y);
		simulation = Simulate(Platform.Emulator, 720);
		Assert.Equal(-180 / 1.75f, simulation.platformCameras[6].transform.localPosition.y, 3);
		simulation = Simulate(Platform.ColorNSBOS, 720);
		Assert.Equal(0, simulation.platformCameras[5].transform.localPosition.y);
	}

	[Fact]
	public void IntrosShowTheLogoThenANewGameOrContinueThenTheGame()
	{
		AudioSource sound = Get<AudioSource>("ChangeSelectionSound");
		// The logo sound depends on the platform: LogoLight here, LogoHeavy for Maple. The GUI is
		// blocked meanwhile. Touching the coin leaves progress behind, so the second run shows
		// ContinueText.
		ShowIntros((int)Platform.ColorNSBOS);
		Assert.True(Find("IntroLogo").activeSelf);
		Assert.Equal("LogoLight", sound.lastOneShot.name);
		Assert.True(GUIManager.Instance.blockGui);
		Press("Fire1", 70);
		Assert.True(Find("NewGameText").activeSelf);
		Assert.Equal("IntroTextSound", sound.lastOneShot.name);
		Press("Cancel");
		Assert.Equal(1, Time.timeScale);
		Assert.False(GUIManager.Instance.blockGui || GUIManager.guiShown);
		Assert.True(Find("Music").activeSelf);
		Assert.False(Find("Selection").activeSelf);
		Touch("Player", "Coin");

		Restart();
		sound = Get<AudioSource>("ChangeSelectionSound");
		ShowIntros((int)Platform.Maple);
		Assert.Equal("LogoHeavy", sound.lastOneShot.name);
		Press("Submit", 70);
		Assert.True(Find("ContinueText").activeSelf);
		Assert.Equal("ContinueTextSound", sound.lastOneShot.name);
	}

	[Fact]
	public void SelectionMusicPlaysInOrderCrossfadesAndFadesOutWithTheGame()
	{
		root.SetActive(true);
		Frames(60);
		AudioSource[] music = Sources("SelectionMusic");
		// After 60 frames SelectionSong1 plays at full volume. At 237 SelectionSong0 has started
		// and both are audible, by 250 the crossfade is done, and after the two Submits both are
		// at 0.
		Assert.Equal(("SelectionSong1", 1f), (music[0].clip.name, music[0].volume));
		Frames(177);
		Assert.Equal("SelectionSong0", music[1].clip.name);
		Assert.True(music[0].volume > 0 && music[1].volume > 0);
		Frames(13);
		Assert.Equal((0f, 1f), (music[0].volume, music[1].volume));
		Press("Submit", 80);
		Press("Submit", 40);
		Assert.Equal((0f, 0f), (music[0].volume, music[1].volume));
	}
}
