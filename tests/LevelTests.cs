/*
 * Runs the level through the World helpers and checks how the camera moves screen by screen and
 * how screen-bound objects behave: moving enemies, an on/off platform, a wall arrow, a pressure
 * plate, a breakable wall and a shot scorpion. Each test starts with StartGame, runs counted
 * frames and asserts on objects found by name. Leaving a screen is done with MovePlayer, which
 * teleports the player and then waits.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : World
{
	static Vector3 Camera => Find("GameCamera").transform.position;

	/// <summary>
	/// Press holds Fire1 for one frame and runs one more. The last Bullet that FindObjectsOfType
	/// returns is used as the one just fired.
	/// </summary>
	static GameObject Shoot()
	{
		Press("Fire1");
		return Object.FindObjectsOfType<Bullet>().Last().gameObject;
	}

	/// <summary>
	/// Instantiated effects carry Unity's "(Clone)" suffix, so a name such as "Impact(Clone)"
	/// counts the live effects.
	/// </summary>
	static int Count(string name) => Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.gameObject.name == name);

	[Fact]
	public void CameraFollowsScreenByScreenEnteringAndLeavingThem()
	{
		StartGame();
		Assert.Equal(new Vector3(0, 0, -10), Camera);
		Assert.True(Get<LevelScreen>("Level0").visited);
		Assert.False(Find("Fog0").activeSelf);
		Assert.Equal(Find("Fog0").transform.position, Find("PlayerIcon").transform.position);
		Assert.Same(Get<LevelScreen>("Level0").musicTags, MusicManager.Instance.currentTags);
		Assert.True(Get<Moving>("Scorpion").isMoving);
		Assert.False(Get<WallArrow>("WallArrow").isMoving);

		// Screens lie 240 apart across and 160 apart up. After 30 frames the camera is mid-slide
		// with time slowed below 1, and 100 more frames let it settle on (240, 0).
		MovePlayer(200, -64, 30);
		Assert.True(Camera.x > 0 && Camera.x < 240 && Time.timeScale < 1);
		Frames(100);
		Assert.Equal(new Vector3(240, 0, -10), Camera);
		Assert.Equal(1, Time.timeScale);
		Assert.False(Find("Fog1").activeSelf);
		Assert.Equal(Find("Fog1").transform.position, Find("PlayerIcon").transform.position);
		Assert.Same(Get<LevelScreen>("Level1").musicTags, MusicManager.Instance.currentTags);
		Assert.True(Get<WallArrow>("WallArrow").isMoving);
		Assert.False(Get<Moving>("Scorpion").isMoving);

		MovePlayer(40, 100, 30);
		Assert.True(Camera.x > 0 && Camera.x < 240 && Camera.y == 0);
		Frames(200);
		Assert.Equal(new Vector3(0, 160, -10), Camera);
		Assert.False(Get<WallArrow>("WallArrow").isMoving);
	}

	[Fact]
	public void MovingGoesBackAndForthFlipsTurnsItsRailAndGoesBackOnLeave()
	{
		StartGame();
		Transform scorpion = Find("Scorpion").transform;
		SpriteRenderer rail = Get<SpriteRenderer>("PlatformRail");
		// At 60 frames the scorpion has positive x scale. By 120 it has reached x 15 or more,
		// turned to negative scale, and the rail sprite has changed.
		Frames(60);
		Sprite railFrame = rail.sprite;
		Assert.True(scorpion.position.x > -10 && scorpion.localScale.x > 0);
		Frames(60);
		Assert.NotSame(railFrame, rail.sprite);
		Assert.True(scorpion.position.x >= 15 && scorpion.localScale.x < 0);
		Frames(30);
		Assert.True(scorpion.position.x < 15);
		MovePlayer(200, -64);
		Assert.Equal(new Vector3(-20, 40, 0), scorpion.position);
		Assert.True(scorpion.localScale.x > 0);
	}

	[Fact]
	public void PlatformOnOffFlickersGoesOffAndComesBack()
	{
		StartGame();
		PlatformOnOff platform = Get<PlatformOnOff>("PlatformOnOff");
		// Called directly to start the cycle. At 100 frames the off sprite shows while the
		// collider is still on, at 130 the collider is off too, and at 190 both come back.
		platform.OnLevelScreenEnter();
		Frames(100);
		Assert.Same(platform.offSprite, Get<SpriteRenderer>("PlatformOnOff").sprite);
		Assert.True(Get<Collider2D>("PlatformOnOff").enabled);
		Frames(30);
		Assert.Same(platform.offSprite, Get<SpriteRenderer>("PlatformOnOff").sprite);
		Assert.False(Get<Collider2D>("PlatformOnOff").enabled);
		Frames(60);
		Assert.Same(platform.onSprite, Get<SpriteRenderer>("PlatformOnOff").sprite);
		Assert.True(Get<Collider2D>("PlatformOnOff").enabled);
	}

	[Fact]
	public void WallArrowFiresDrawsBackAndItsArrowKillsOnTheFirstHit()
	{
		StartGame();
		Arrow arrow = Get<Arrow>("Arrow");
		Get<WallArrow>("WallArrow").OnLevelScreenEnter();
		Frames(20);
		Assert.False(arrow.isMoving);
		Frames(20);
		Assert.True(arrow.isMoving && arrow.transform.localPosition.x < -4);
		Touch("Arrow", "Player");
		Assert.True(Get<Player>("Player").isDying);
		// A single hit hides the arrow and disables its collider. The ArrowHit effect is gone
		// within 85 frames, and by then the arrow has drawn back; 30 frames later it fires again
		// with hit cleared.
		Assert.False(Get<Collider2D>("Arrow").enabled || Get<SpriteRenderer>("Arrow").enabled);
		Assert.Equal(1, Count("ArrowHit(Clone)"));
		Frames(85);
		Assert.Equal(0, Count("ArrowHit(Clone)"));
		Assert.True(arrow.transform.localPosition.x > -4 && !arrow.isMoving && !Get<Collider2D>("Arrow").enabled);
		Frames(30);
		Assert.True(arrow.isMoving && !arrow.hit && Get<Collider2D>("Arrow").enabled);
		Touch("Arrow", "Scorpion");
		Assert.False(Get<Collider2D>("Scorpion").enabled);
	}

	[Fact]
	public void PressurePlatePressedByThePlayerOrABulletMovesItsWallAndIsSaved()
	{
		StartGame();
		PressurePlate plate = Get<PressurePlate>("Plate");
		// Pressing resizes the plate's collider to 10 by 1, plays pressSound and writes
		// progress.dat. The wall's height is between 4 and 32 at 40 frames and reaches newSize by
		// 100.
		Touch("Player", "Plate");
		Assert.True(Get<Animator>("Plate").GetBool("Pressed"));
		Assert.Same(plate.pressSound, Get<AudioSource>("Plate").lastOneShot);
		Assert.Equal(new Vector2(10, 1), Get<BoxCollider2D>("Plate").size);
		Assert.True(File.Exists(DataFile("progress.dat")));
		Frames(40);
		Vector2 size = Get<SpriteRenderer>("PlateWall").size;
		Assert.True(size.y < 32 && size.y > 4);
		Frames(60);
		Assert.Equal(plate.newSize, Get<SpriteRenderer>("PlateWall").size);
		Assert.Equal(new Vector3(-110, -70, 0), Find("PlateWall").transform.position);

		// Restart keeps the data folder, so the second run loads the saved progress before the
		// bullet presses the plate.
		Restart();
		StartGame();
		Host.Touch(Shoot(), Find("Plate"));
		Assert.True(Get<Animator>("Plate").GetBool("Pressed"));
	}

	[Fact]
	public void BulletBreaksADestructibleThenHidesAndIsGone()
	{
		StartGame();
		// On the hit the bullet is hidden and stopped, but its object lasts another 20 to 30
		// frames. A later shot that hits nothing is still there after 590 frames and gone by 610.
		GameObject bullet = Shoot();
		Host.Touch(bullet, Find("Wall"));
		Assert.True(Get<Animator>("Wall").GetBool("Broken") && Get<Destructible>("Wall").isBroken);
		Assert.False(Get<Collider2D>("Wall").enabled || Find("MapShortcut").activeSelf);
		Assert.True(File.Exists(DataFile("progress.dat")));
		Assert.False(bullet.GetComponent<Renderer>().enabled || bullet.GetComponent<Collider2D>().enabled);
		Assert.Equal(Vector2.zero, bullet.GetComponent<Rigidbody2D>().velocity);
		Assert.Equal(1, Count("Impact(Clone)"));
		Frames(20);
		Assert.Equal(0, Count("Impact(Clone)"));
		Assert.Single(Object.FindObjectsOfType<Bullet>());
		Frames(10);
		Assert.Empty(Object.FindObjectsOfType<Bullet>());
		Shoot();
		Frames(590);
		Assert.Single(Object.FindObjectsOfType<Bullet>());
		Frames(20);
		Assert.Empty(Object.FindObjectsOfType<Bullet>());
	}

	[Fact]
	public void ShotScorpionDiesSinksHidesAndComesBackWhenItsScreenIsLeft()
	{
		StartGame();
		Transform scorpion = Find("Scorpion").transform;
		// The dead scorpion sinks exactly 4 units in 40 frames without moving across, and it is
		// hidden by 120. Leaving its screen restores it with Respawn set.
		Host.Touch(Shoot(), Find("Scorpion"));
		Vector3 position = scorpion.position;
		Assert.True(Get<Animator>("Scorpion").GetBool("Die") && Get<SpriteRenderer>("Scorpion").flipY);
		Assert.False(Get<Collider2D>("Scorpion").enabled || Get<Moving>("Scorpion").isMoving);
		Frames(40);
		Assert.Equal(position.y - 4, scorpion.position.y, 3);
		Assert.Equal(position.x, scorpion.position.x);
		Frames(80);
		Assert.False(Get<SpriteRenderer>("Scorpion").enabled);
		MovePlayer(200, -64);
		Assert.True(Get<Collider2D>("Scorpion").enabled && Get<SpriteRenderer>("Scorpion").enabled);
		Assert.False(Get<SpriteRenderer>("Scorpion").flipY);
		Assert.True(Get<Animator>("Scorpion").GetBool("Respawn"));
	}
}
