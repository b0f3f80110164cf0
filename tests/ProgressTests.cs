/*
 * Checks that progress saved to progress.dat in one run is loaded in the next, since Restart keeps
 * the data folder. It also checks that a hand-written file is read as far as it goes, and that
 * ResetProgress deletes the file and leads to a new game.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ProgressTests : World
{
	[Fact]
	public void ProgressSavedInOneRunComesBackInTheNext()
	{
		StartGame();
		Press("Fire1");
		Touch("Player", "Coin");
		Touch("Player", "Chest");
		Touch("Player", "Plate");
		Get<Destructible>("Wall").Break();
		Frames(120);
		Assert.True(File.Exists(DataFile("progress.dat")));

		Restart();
		ShowIntros();
		// ContinueText shows because progress exists. The load brings back the spent bullet, the
		// broken wall, the moved plate wall, the visited first screen and the coin's respawn
		// point, but not the untouched pot.
		Press("Submit", 70);
		Assert.True(Find("ContinueText").activeSelf);
		Assert.Equal(("1/2", "1/1", "1/2"), (Text("CoinsCounter"), Text("GemsCounter"), Text("BulletsCounter")));
		Assert.True(Get<Coin>("Coin").collected && Get<Animator>("Coin").GetBool("CollectedOnLoad"));
		Assert.True(Get<Chest>("Chest").collected && !Get<Collider2D>("Chest").enabled);
		Assert.False(Get<Pot>("Pot").collected);
		Assert.True(Get<Destructible>("Wall").isBroken && !Get<Collider2D>("Wall").enabled);
		Assert.False(Find("MapShortcut").activeSelf);
		Assert.Equal(new Vector3(-110, -70, 0), Find("PlateWall").transform.position);
		Assert.Equal(new Vector2(8, 4), Get<SpriteRenderer>("PlateWall").size);
		Assert.False(Find("Fog0").activeSelf);
		Assert.True(Find("Fog1").activeSelf);
		Assert.Equal(new Vector3(-40, -54, 0), Find("Player").transform.position);
	}

	[Fact]
	public void UnknownIdsArePassedOverAndAShortFileLoadsWhatItHolds()
	{
		// Written before the game starts. The assertions expect the coin loaded as collected and
		// the chest not, and picking up the pot then saving gives 2/2 on the next run.
		using (BinaryWriter writer = new BinaryWriter(File.OpenWrite(DataFile("progress.dat"))))
		{
			writer.Write(2);
			writer.Write(7);
			writer.Write(false);
			writer.Write(0);
			writer.Write(true);
			writer.Write(1);
			writer.Write(3);
			writer.Write(true);
		}
		StartGame();
		Assert.True(Get<Coin>("Coin").collected);
		Assert.Equal("1/2", Text("CoinsCounter"));
		Assert.False(Get<Chest>("Chest").collected);
		Touch("Player", "Pot");
		Restart();
		StartGame();
		Assert.Equal("2/2", Text("CoinsCounter"));
	}

	[Fact]
	public void ResetProgressStartsANewGame()
	{
		StartGame();
		Touch("Player", "Coin");
		GameProgress.Instance.ResetProgress();
		Assert.False(File.Exists(DataFile("progress.dat")));
		// BinaryWriter stores each int in 4 bytes, so offset 12 is the fourth int of settings.dat,
		// which holds randomizeSeed after a reset.
		Assert.Equal(GameProgress.randomizeSeed, System.BitConverter.ToInt32(File.ReadAllBytes(DataFile("settings.dat")), 12));
		Restart();
		ShowIntros();
		Press("Submit", 70);
		Assert.True(Find("NewGameText").activeSelf);
	}
}
