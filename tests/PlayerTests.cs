/*
 * Checks the player through input and contacts: walking and jumping, firing from a two-bullet
 * clip, animator-state callbacks, riding a moving platform, dying and respawning, collectibles and
 * the map. Touch and Host.Part begin and end a contact between named objects, and Hold sets the
 * horizontal axis for a number of frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : World
{
	Player Player => Get<Player>("Player");

	Rigidbody2D Body => Get<Rigidbody2D>("Player");

	[Fact]
	public void WalkingTurnsThePlayerAndJumpingNeedsGround()
	{
		StartGame();
		Hold(-1, 30);
		Assert.True(Player.transform.position.x < -100);
		Assert.False(Get<PlayerControl>("Player").facingRight);
		Assert.True(Find("FollowFront").transform.position.x < Player.transform.position.x);
		// Jumping works only while touching the floor: before Touch and after Host.Part the
		// vertical velocity stays 0. Velocity is zeroed in between so the last check sees only the
		// last jump.
		Press("Jump");
		Assert.Equal(0, Body.velocity.y);
		Touch("Player", "Floor");
		Press("Jump");
		Assert.True(Body.velocity.y > 0);
		Body.velocity = Vector2.zero;
		Host.Part(Find("Player"), Find("Floor"));
		Press("Jump");
		Assert.Equal(0, Body.velocity.y);
	}

	[Fact]
	public void FiringSpendsTheClipTheWayThePlayerFaces()
	{
		StartGame();
		Assert.Equal("2/2", Text("BulletsCounter"));
		Press("Fire1");
		Bullet bullet = Object.FindObjectsOfType<Bullet>().Single();
		Assert.True(bullet.GetComponent<Rigidbody2D>().velocity.x > 0 && bullet.transform.position.x > Player.transform.position.x);
		Assert.Same(Player, bullet.player);
		Assert.Equal("1/2", Text("BulletsCounter"));
		// One frame held left turns the player, so the next bullet flies left. The third press
		// finds the clip empty and adds no bullet.
		Hold(-1, 1);
		Press("Fire1");
		Assert.True(Object.FindObjectsOfType<Bullet>()[1].GetComponent<Rigidbody2D>().velocity.x < 0);
		Press("Fire1");
		Assert.Equal("0/2", Text("BulletsCounter"));
		Assert.Equal(2, Object.FindObjectsOfType<Bullet>().Length);
	}

	[Fact]
	public void AnimatorStatesPlayTheLandingSoundAndMarkWalking()
	{
		StartGame();
		Animator animator = Get<Animator>("Player");
		// Animator has no state machine here. Play calls each held behaviour's OnStateExit for the
		// old state and OnStateEnter for the new one, and those callbacks set walking and play
		// landSound.
		animator.Play("Walk");
		Assert.True(Get<PlayerControl>("Player").walking);
		animator.Play("Land");
		Assert.False(Get<PlayerControl>("Player").walking);
		Assert.Same(Get<PlayerControl>("Player").landSound, Get<AudioSource>("Player").lastOneShot);
	}

	[Fact]
	public void MovingPlatformCarriesThePlayerUntilPartingOrDeath()
	{
		StartGame();
		// Placed 12 units above the platform and touching it, the player is parented to it and
		// carried up. Parting clears the parent, and so does dying, after one frame.
		Player.transform.position = Find("MovingPlatform").transform.position + new Vector3(0, 12, 0);
		Touch("Player", "MovingPlatform");
		float y = Player.transform.position.y;
		Frames(30);
		Assert.Same(Find("MovingPlatform").transform, Player.transform.parent);
		Assert.True(Player.transform.position.y > y);
		Host.Part(Find("Player"), Find("MovingPlatform"));
		Assert.Null(Player.transform.parent);
		Touch("Player", "MovingPlatform");
		Player.Die(Player.DeathDirection.Down);
		Frames(1);
		Assert.Null(Player.transform.parent);
	}

	[Fact]
	public void TouchingADamagerKillsThenThePlayerComesBackOutOfView()
	{
		StartGame();
		// The coin sets the respawn point to (-40, -54, 0), where the player reappears. While
		// dying, input is ignored: holding left keeps the (75, -10) throw, the same as an Up
		// death, and the camera stays put. The loop waits up to 150 frames for the respawn.
		Touch("Player", "Coin");
		Vector3 camera = Find("GameCamera").transform.position;
		Touch("Player", "Spikes");
		Assert.True(Player.isDying);
		Hold(-1, 5);
		Assert.Equal((75f, -10f), (Body.velocity.x, Body.velocity.y));
		Frames(100);
		Assert.Equal(camera, Find("GameCamera").transform.position);
		Assert.True(Player.isDying);
		for (int i = 0; i < 150 && Player.isDying; i++)
			Frames(1);
		Assert.False(Player.isDying);
		Assert.Equal(new Vector3(-40, -54, 0), Player.transform.position);
	}

	[Theory]
	[InlineData(Player.DeathDirection.Left, 50, 100)]
	[InlineData(Player.DeathDirection.Right, -50, 100)]
	[InlineData(Player.DeathDirection.Down, 50, 100)]
	[InlineData(Player.DeathDirection.Up, 75, -10)]
	public void DeathThrowsThePlayerByItsDirection(Player.DeathDirection direction, float x, float y)
	{
		StartGame();
		Player.Die(direction);
		Assert.Equal((x, y), (Body.velocity.x, Body.velocity.y));
	}

	[Fact]
	public void CollectiblesCountOnceAndMoveTheRespawnPoint()
	{
		// Counters read collected/total. A second touch counts nothing, even with the collider
		// re-enabled. The chest adds a gem, the pot a coin, and the gem counter reaches 2/1.
		StartGame();
		Assert.Equal(("0/2", "0/1"), (Text("CoinsCounter"), Text("GemsCounter")));
		Touch("Player", "Coin");
		Touch("Player", "Coin");
		Assert.Equal("1/2", Text("CoinsCounter"));
		Assert.Equal(new Vector3(-40, -54, 0), Player.respawnPoint);
		Get<Coin>("Coin").GetComponent<Collider2D>().enabled = true;
		Touch("Player", "Coin");
		Assert.Equal("1/2", Text("CoinsCounter"));
		Touch("Player", "Chest");
		Assert.Equal("1/1", Text("GemsCounter"));
		Touch("Player", "Pot");
		Assert.Equal("2/2", Text("CoinsCounter"));
		Touch("Player", "Gem");
		Assert.Equal("2/1", Text("GemsCounter"));
		Assert.True(Get<Animator>("Gem").GetBool("Collected") && !Get<Collider2D>("Gem").enabled && Get<AudioSource>("Gem").isPlaying);
	}

	[Fact]
	public void BulletRefillFillsTheClipAndComesBackWhenItsScreenIsLeft()
	{
		StartGame();
		Press("Fire1");
		// The refill fills the clip and moves the respawn point. Leaving its screen clears
		// collected and re-enables its collider.
		Touch("Player", "BulletRefill");
		Assert.Equal("2/2", Text("BulletsCounter"));
		Assert.Equal(new Vector3(60, -54, 0), Player.respawnPoint);
		Assert.True(Get<Bullets>("BulletRefill").collected);
		MovePlayer(200, -64);
		Assert.False(Get<Bullets>("BulletRefill").collected);
		Assert.True(Get<Collider2D>("BulletRefill").enabled);
	}

	[Fact]
	public void CollectTriggerCollectsSilentlyAndCounts()
	{
		StartGame();
		// The trigger collects the chest as on load: its audio volume is 0 and CollectedOnLoad is
		// set. Later touches add nothing.
		Touch("Player", "CollectTrigger");
		Assert.Equal("1/1", Text("GemsCounter"));
		Assert.Equal(0, Get<AudioSource>("Chest").volume);
		Assert.True(Get<Chest>("Chest").collected && Get<Animator>("Chest").GetBool("CollectedOnLoad"));
		Assert.False(Get<Collider2D>("Chest").enabled);
		Touch("Player", "CollectTrigger");
		Touch("Player", "Chest");
		Assert.Equal("1/1", Text("GemsCounter"));
	}

	[Fact]
	public void CancelShowsTheMapAndStopsTimeButNotWhileTheGuiIsBlocked()
	{
		ShowIntros();
		// While the logo blocks the GUI, Cancel shows no map; the next Cancel and Submit pass the
		// intros. With the map open time stops, so 10 frames held right leave the player at x -80.
		Press("Cancel");
		Assert.False(Find("MapPanel").activeSelf);
		Press("Cancel", 70);
		Press("Submit");
		Press("Cancel");
		Assert.True(Find("MapPanel").activeSelf && GUIManager.guiShown);
		Assert.Equal(0, Time.timeScale);
		Hold(1, 10);
		Assert.Equal(-80, Player.transform.position.x);
		Press("Cancel");
		Assert.False(Find("MapPanel").activeSelf || GUIManager.guiShown);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void CameraTransitionWaitsWhileTheMapIsShown()
	{
		StartGame();
		MovePlayer(200, -64, 30);
		// Opening the map mid-transition freezes the camera. Closing it lets the slide finish at x
		// 240.
		Press("Cancel");
		float x = Find("GameCamera").transform.position.x;
		Assert.True(x > 0 && x < 240);
		Frames(30);
		Assert.Equal(x, Find("GameCamera").transform.position.x);
		Press("Cancel", 120);
		Assert.Equal(240, Find("GameCamera").transform.position.x);
		Assert.Equal(1, Time.timeScale);
	}
}
