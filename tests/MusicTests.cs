/*
 * Checks the music manager by which clip is loudest among the Music audio sources and how loud it
 * is. It covers a song's Start, Normal and tag-chosen parts, looping, fading out, the turn to the
 * next song, and the demo limit. Clip names begin with a five-character song name such as Song0,
 * which Substring(0, 5) takes off.
 */
using System.Linq;
using Xunit;

public class MusicTests : World
{
	static string Playing() => Sources("Music").OrderByDescending(s => s.volume).First().clip.name;

	static float Volume() => Sources("Music").Max(s => s.volume);

	[Fact]
	public void SongStartsFadingInThenGoesToNormalThenToTheScreensTags()
	{
		StartGame();
		string song = Playing().Substring(0, 5);
		Assert.Equal(song + "Start", Playing());
		Assert.True(Volume() < 0.1f);
		Frames(190);
		Assert.Equal(1, Volume());
		Frames(40);
		Assert.Equal(song + "Normal", Playing());
		Frames(240);
		Assert.Contains(Playing(), new[] { song + "Variation", song + "Scorpions" });
	}

	[Fact]
	public void LoopsRepeatAndATagTheSongLacksPlaysNormal()
	{
		// Repeating each song's first loop twice keeps Start playing at 290 frames, later than the
		// 230 by which the other tests reach Normal. Arrows is a tag the song has no part for.
		foreach (MusicManager.Song song in Get<MusicManager>("Music").songs)
			song.loops[0].loopRepeats = 2;
		StartGame();
		MusicManager.Instance.currentTags = new[] { MusicManager.MusicTag.Arrows };
		string name = Playing().Substring(0, 5);
		Frames(290);
		Assert.Equal(name + "Start", Playing());
		Frames(240);
		Assert.Equal(name + "Normal", Playing());
		Frames(240);
		Assert.Equal(name + "Normal", Playing());
	}

	[Fact]
	public void AScreenWithNoTagsPlaysNormalAndVariation()
	{
		Get<LevelScreen>("Level0").musicTags = new MusicManager.MusicTag[0];
		StartGame();
		string song = Playing().Substring(0, 5);
		Frames(230);
		Assert.Equal(song + "Normal", Playing());
		Frames(240);
		Assert.Equal(song + "Variation", Playing());
	}

	[Fact]
	public void SongEndsFadingOutRestsThenTheNextSongStarts()
	{
		StartGame();
		string song = Playing().Substring(0, 5);
		Frames(1550);
		Assert.True(Volume() > 0 && Volume() < 1);
		Frames(250);
		Assert.Equal(0, Volume());
		Frames(280);
		Assert.Equal((song == "Song0" ? "Song1" : "Song0") + "Start", Playing());
	}

	[Fact]
	public void DemoPlaysOnlyTheFirstTwoSongs()
	{
		MusicManager music = Get<MusicManager>("Music");
		music.isDemo = true;
		music.songs = new[] { music.songs[0], music.songs[1], music.songs[0] };
		StartGame();
		Assert.Equal(2, music.songs.Length);
	}
}
