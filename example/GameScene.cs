/*
 * Builds the whole playable scene in code and fills each behaviour's fields by hand. It makes a
 * selection screen far to the right of a game branch, which holds the camera rig, GUI, progress
 * keeper, bullet templates, player, two levels with their pieces and a music manager. Build
 * returns the root inactive, so every reference is in place before the caller switches it on. The
 * private helpers stack: Body is Make plus a box collider, Collect is Body plus a pickup's parts,
 * and Clip makes silent mono clips whose length follows from the sample count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

// The one plain scene, built in code and wired as the inspector would wire it. Art is blank, clips are silent.
public static class GameScene
{
	// Returns the scene's root, switched off: switch it on to start.
	public static GameObject Build()
	{
		GameObject root = new GameObject("Scene");
		root.SetActive(false);
		AudioMixer mixer = new AudioMixer();
		// Number of VirtualPlatform values; every per-platform array below has this length and is
		// filled by position, in the order Enum.GetValues returns.
		int count = Enum.GetValues(typeof(SimulatedPlatform.VirtualPlatform)).Length;

		// The selection screen sits at x 10000, well away from the game branch, whose levels start
		// at x 0 and step by 240.
		PlatformSelection selection = Make("Selection", root, 10000, 0).AddComponent<PlatformSelection>();
		Transform ui = selection.transform;
		Make("SelectionCamera", ui).AddComponent<Camera>().orthographicSize = 540;
		// Fetched back through Find, which searches the host's objects by name and returns the
		// first one called SelectionCamera.
		selection.selectionCamera = Find<Camera>("SelectionCamera");
		selection.movementCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		selection.speed = 2;
		selection.fadeSpeed = 2;
		selection.titleText = UI<Text>("Title", ui);
		selection.logoImage = UI<Image>("Logo", ui);
		selection.description = UI<Text>("Description", ui);
		selection.description.rectTransform.sizeDelta = new Vector2(800, 100);
		selection.introText = UI<Text>("IntroText", ui);
		selection.whiteFade = UI<Image>("WhiteFade", ui);
		selection.notAvailableText = UI<Text>("NotAvailable", ui);
		selection.demoObjects = new[] { Make("DemoBanner", ui) };
		selection.demoPlatforms = new List<SimulatedPlatform.VirtualPlatform> { SimulatedPlatform.VirtualPlatform.SomeToy, SimulatedPlatform.VirtualPlatform.Maple };
		selection.platformsContainer = Make("Platforms", ui);
		selection.platforms = (SimulatedPlatform.VirtualPlatform[])Enum.GetValues(typeof(SimulatedPlatform.VirtualPlatform));
		selection.selectionImages = new GameObject[count];
		selection.selectionBorders = new SpriteRenderer[count];
		selection.descriptionTexts = new string[count];
		// Each platform gets a slot under Platforms holding its picture and border, plus a
		// description built from the enum name, e.g. "The Maple platform."
		for (int i = 0; i < count; i++)
		{
			GameObject slot = Make("Slot" + i, selection.platformsContainer);
			selection.selectionImages[i] = Make("Platform" + i, slot, 0, 0, typeof(SpriteRenderer));
			selection.selectionBorders[i] = Make("Border" + i, slot).AddComponent<SpriteRenderer>();
			selection.descriptionTexts[i] = "The " + selection.platforms[i] + " platform.";
		}
		selection.playContainer = Make("PlayContainer", ui, 0, 0, typeof(Animator));
		selection.selectionMusic = Source("SelectionMusic", ui, true);
		selection.selectionMusicClips = new[] { Clip("SelectionSong0", 4), Clip("SelectionSong1", 4) };
		selection.selectionMusicOrder = new[] { 1, 0 };
		selection.changeSelectionSound = Source("ChangeSelectionSound", ui, false);
		selection.playSelectionSound = Source("PlaySelectionSound", ui, false);
		selection.changeSelectionClips = new[] { Clip("Change", 0.2f) };
		selection.audioMixer = mixer;
		selection.introCanvas = Make("IntroCanvas", ui);
		selection.introLogo = Make("IntroLogo", selection.introCanvas);
		selection.introGameText = Make("NewGameText", selection.introCanvas);
		selection.continueText = Make("ContinueText", selection.introCanvas);
		selection.continueText.SetActive(false);
		// The intro canvas and its continue text start hidden; Program.Describe names the current
		// screen from which of these objects is active.
		selection.introCanvas.SetActive(false);
		selection.logoSoundLight = Clip("LogoLight", 1);
		selection.logoSoundHeavy = Clip("LogoHeavy", 1);
		selection.introTextSound = Clip("IntroTextSound", 1);
		selection.continueTextSound = Clip("ContinueTextSound", 1);

		GameObject game = Make("Game", root);
		selection.gameContainer = game;
		// One object carries the camera, its follow logic, the platform simulation and
		// post-processing, so selection.gameCamera and selection.simulationMgr lead to the same
		// object.
		GameObject cameraObject = Make("GameCamera", game, 0, 0, typeof(Camera), typeof(CameraFollow), typeof(SimulatedPlatform), typeof(PostProcessingBehaviour));
		selection.gameCamera = cameraObject;
		cameraObject.GetComponent<Camera>().orthographicSize = 80;
		// Orthographic size 80 gives a view 160 units tall, and aspect 1.5 makes it 240 wide, the
		// same spacing Level puts between levels.
		cameraObject.GetComponent<Camera>().aspect = 1.5f;
		SimulatedPlatform simulation = cameraObject.GetComponent<SimulatedPlatform>();
		selection.simulationMgr = simulation;
		simulation.masterAudio = mixer;
		simulation.display = Make("Display", game, 0, 0, typeof(SpriteRenderer));
		simulation.shadowDisplay = Make("ShadowDisplay", game, 0, 0, typeof(SpriteRenderer));
		simulation.interlaceCamera = Make("InterlaceCamera", game);
		simulation.interlace = Make("Interlace", simulation.interlaceCamera, 0, 0, typeof(SpriteRenderer));
		simulation.guiDisplay = Make("GuiDisplay", game, 0, 0, typeof(SpriteRenderer));
		simulation.guiShadowDisplay = Make("GuiShadowDisplay", game, 0, 0, typeof(SpriteRenderer));
		simulation.guiDisplayBg = Make("GuiDisplayBg", game, 0, 0, typeof(SpriteRenderer));
		simulation.guiScreenCamera = Make("GuiScreenCamera", game, 0, 0, typeof(PostProcessingBehaviour));
		simulation.bgColors = new Color[count];
		simulation.materials = new Material[count];
		simulation.guiMaterials = new Material[count];
		simulation.interlaceSprites = new Sprite[count];
		simulation.platformCameras = new Camera[count];
		simulation.minOrthos = new int[count];
		for (int i = 0; i < count; i++)
		{
			// The red channel grows by a tenth per position: index 3 gets red 0.3.
			simulation.bgColors[i] = new Color(i / 10f, 0, 0);
			simulation.materials[i] = new Material { name = "Display" + selection.platforms[i] };
			simulation.guiMaterials[i] = new Material { name = "Gui" + selection.platforms[i] };
			// Each platform camera sits under its own rig at y -20000, far below the levels.
			simulation.platformCameras[i] = Make("PlatformCamera" + i, Make("PlatformRig" + i, game, 0, -20000)).AddComponent<Camera>();
			simulation.minOrthos[i] = 270;
		}
		// Only Maple and BlackWhiteTV get an interlace sprite, and the other entries stay null;
		// these two are indexed by the enum's integer value.
		simulation.interlaceSprites[(int)SimulatedPlatform.VirtualPlatform.Maple] = new Sprite { name = "Interlace" };
		simulation.interlaceSprites[(int)SimulatedPlatform.VirtualPlatform.BlackWhiteTV] = new Sprite { name = "Interlace" };

		GUIManager gui = Make("GUI", game).AddComponent<GUIManager>();
		gui.coinsCounter = UI<Text>("CoinsCounter", gui.transform);
		gui.gemsCounter = UI<Text>("GemsCounter", gui.transform);
		gui.bulletsCounter = UI<Text>("BulletsCounter", gui.transform);
		gui.panel = Make("MapPanel", gui.gameObject);
		// The map panel starts hidden; GUIManager toggles it and reads its active state to decide
		// whether the map is shown.
		gui.panel.SetActive(false);
		gui.playerIcon = UI<Image>("PlayerIcon", gui.panel.transform);
		// An empty object on the map panel, handed to the wall's Destructible below.
		GameObject shortcut = Make("MapShortcut", gui.panel);

		GameProgress progress = Make("GameProgress", game).AddComponent<GameProgress>();
		GameObject prefabs = Make("Prefabs", game);
		// The templates under this holder stay inactive with it, so the host never wakes their
		// behaviours.
		prefabs.SetActive(false);
		GameObject impact = Make("Impact", prefabs, 0, 0, typeof(SpriteRenderer));
		GameObject arrowHit = Make("ArrowHit", prefabs, 0, 0, typeof(SpriteRenderer));
		// A 4 by 4 trigger tagged Bullet whose impactPrefab is Impact; it carries a 0.3 second hit
		// clip.
		GameObject bullet = Body("Bullet", prefabs, 0, 0, 4, 4, true, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(Bullet));
		bullet.tag = "Bullet";
		bullet.GetComponent<Bullet>().impactPrefab = impact;
		Source(bullet, "BulletHit", 0.3f);

		// The player's 16 by 16 solid box centred at (-80, -64) has its bottom at -72, exactly the
		// top of the Floor (centre -76, height 8), so a touch between them passes
		// PlayerControl.CheckGroundedOn.
		GameObject playerObject = Body("Player", game, -80, -64, 16, 16, false, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(Player), typeof(PlayerControl));
		playerObject.tag = "Player";
		Player player = playerObject.GetComponent<Player>();
		player.deathSound = Clip("Death", 1);
		progress.player = player;
		PlayerControl control = playerObject.GetComponent<PlayerControl>();
		control.bulletPrefab = bullet;
		control.landSound = Clip("Land", 0.2f);
		playerObject.GetComponent<Animator>().behaviours.Add(new PlayerAnimatorBehavior());
		CameraFollow follow = cameraObject.GetComponent<CameraFollow>();
		follow.player = player;
		follow.playerFollowFront = Make("FollowFront", playerObject, 10, 0).transform;
		follow.playerFollowBack = Make("FollowBack", playerObject, -10, 0).transform;

		// Level 0 sits at x 0 and level 1 at x 240, each with its own minimap fog cell and music
		// tags.
		LevelScreen level0 = Level("Level0", 0, game, gui, new[] { MusicManager.MusicTag.Normal, MusicManager.MusicTag.Scorpions });
		LevelScreen level1 = Level("Level1", 1, game, gui, new[] { MusicManager.MusicTag.Arrows, MusicManager.MusicTag.Platforms });

		// 480 wide and centred at x 120, the floor spans x -120 to 360, under both levels.
		Body("Floor", level0.gameObject, 120, -76, 480, 8, false);
		// Pickups line up at y -64 from x -40 to 60, each an 8 by 8 trigger; their ids are what
		// Save writes for them.
		Collect<Coin>("Coin", level0, -40).coinId = 0;
		Chest chest = Collect<Chest>("Chest", level0, 0);
		chest.chestId = 0;
		chest.holdsGem = true;
		Pot pot = Collect<Pot>("Pot", level0, 20);
		pot.potId = 0;
		pot.holdsCoin = true;
		Collect<Gem>("Gem", level0, 40);
		Collect<Bullets>("BulletRefill", level0, 60).myLevel = level0;
		CollectTrigger collectTrigger = Body("CollectTrigger", level0.gameObject, 80, -40, 8, 8, true, typeof(CollectTrigger)).GetComponent<CollectTrigger>();
		collectTrigger.collectible = chest;

		// The scorpion is a trigger inside a ScorpionPath holder at (-20, 40) in level 0, which is
		// also its world position at start.
		GameObject scorpionObject = Body("Scorpion", Make("ScorpionPath", level0.gameObject, -20, 40), 0, 0, 12, 8, true, typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(Scorpion), typeof(Moving));
		scorpionObject.tag = "Enemy";
		Scorpion scorpion = scorpionObject.GetComponent<Scorpion>();
		scorpion.isVulnerable = scorpion.hideOnKill = scorpion.flipOnDeath = true;
		scorpion.myLevel = level0;
		scorpion.dieOffsetY = -4;
		scorpion.dieOffsetTime = 0.5f;
		Moving scorpionPath = scorpionObject.GetComponent<Moving>();
		scorpionPath.myLevel = level0;
		scorpionPath.endPos = new Vector3(40, 0, 0);
		scorpionPath.pathTime = 2;
		scorpionPath.flip = true;
		scorpionPath.startTowardsEnd = true;

		GameObject rail = Make("PlatformRail", level0.gameObject, -60, 0, typeof(SpriteRenderer));
		rail.GetComponent<SpriteRenderer>().size = new Vector2(8, 48);
		Moving platform = Body("MovingPlatform", rail, 0, 0, 32, 8, false, typeof(SpriteRenderer), typeof(Moving)).GetComponent<Moving>();
		platform.myLevel = level0;
		platform.endPos = new Vector3(0, 40, 0);
		platform.pathTime = 2;
		platform.movePlayer = true;
		platform.railRenderer = rail.GetComponent<SpriteRenderer>();
		platform.railSprites = new[] { new Sprite { name = "Rail0" }, new Sprite { name = "Rail1" }, new Sprite { name = "Rail2" } };

		// A 16 by 4 trigger centred at y -70 spans -72 to -68, so the spikes sit on the floor top.
		Body("Spikes", level0.gameObject, 100, -70, 16, 4, true, typeof(Damager)).GetComponent<Damager>().deathDirection = Player.DeathDirection.Up;

		GameObject wall = Body("Wall", level0.gameObject, 110, -40, 8, 32, false, typeof(Animator), typeof(AudioSource), typeof(Destructible));
		wall.tag = "Destructible";
		wall.GetComponent<Destructible>().destructibleId = 0;
		wall.GetComponent<Destructible>().mapShortcutHide = shortcut;

		PressurePlate plate = Body("Plate", level0.gameObject, -100, -70, 10, 4, false, typeof(Animator), typeof(AudioSource), typeof(PressurePlate)).GetComponent<PressurePlate>();
		plate.plateId = 0;
		plate.pressSound = Clip("Press", 0.3f);
		plate.transitionTime = 1;
		// The target wall, 8 by 32 and centred at (-110, -56), spans y -72 to -40. The new size 8
		// by 4 at local y -14 describes a box centred at -70 that spans -72 to -68, so its bottom
		// matches the original's.
		plate.target = Body("PlateWall", Make("PlateWallHolder", level0.gameObject, -110, -56), 0, 0, 8, 32, false, typeof(SpriteRenderer), typeof(Rigidbody2D));
		plate.target.GetComponent<SpriteRenderer>().size = new Vector2(8, 32);
		plate.newSize = new Vector2(8, 4);
		plate.newPos = new Vector3(0, -14, 0);

		// Placed in level 1, so at world x 340; its arrow child starts 4 units to its left.
		WallArrow wallArrow = Make("WallArrow", level1.gameObject, 100, -64).AddComponent<WallArrow>();
		wallArrow.myLevel = level1;
		wallArrow.fireDelay = 0.5f;
		wallArrow.fireInterval = 2;
		wallArrow.arrow = Body("Arrow", wallArrow.gameObject, -4, 0, 8, 2, true, typeof(SpriteRenderer), typeof(AudioSource), typeof(Arrow)).GetComponent<Arrow>();
		wallArrow.arrow.speed = 120;
		wallArrow.arrow.hitEffect = arrowHit;
		wallArrow.arrow.hitEffectLife = 0.3f;

		PlatformOnOff onOff = Body("PlatformOnOff", level1.gameObject, 0, -40, 32, 8, false, typeof(SpriteRenderer), typeof(PlatformOnOff)).GetComponent<PlatformOnOff>();
		onOff.myLevel = level1;
		onOff.timeOn = 2;
		onOff.timeOff = 1;
		onOff.onSprite = new Sprite { name = "On" };
		onOff.offSprite = new Sprite { name = "Off" };

		MusicManager music = Make("Music", game).AddComponent<MusicManager>();
		selection.musicManager = music.gameObject;
		AudioSource musicSource = music.gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;
		musicSource.playOnAwake = false;
		music.songs = new MusicManager.Song[2];
		// Two songs of length 20, each with four loops tagged Start, Normal, Variation and
		// Scorpions. ToArray runs the Select inside the loop, so each clip name takes the current
		// i: for example, Song1Scorpions, four seconds long.
		for (int i = 0; i < music.songs.Length; i++)
		{
			music.songs[i] = new MusicManager.Song { length = 20 };
			music.songs[i].loops = new[] { MusicManager.MusicTag.Start, MusicManager.MusicTag.Normal, MusicManager.MusicTag.Variation, MusicManager.MusicTag.Scorpions }
				.Select(tag => new MusicManager.Loop { tag = tag, clip = Clip("Song" + i + tag, 4) }).ToArray();
		}
		return root;
	}

	/// <summary>
	/// Takes the component T from the first object with that name; for a name with no object,
	/// Host.Find returns null and the GetComponent call then throws.
	/// </summary>
	public static T Find<T>(string name) => Host.Find(name).GetComponent<T>();

	static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, params Type[] components) => Make(name, parent.transform, x, y, components);

	/// <summary>
	/// The object is parented with worldPositionStays false and placed at local (x, y), so
	/// positions are relative to the parent: Scorpion at (0, 0) under ScorpionPath at (-20, 40) in
	/// level 0 ends at world (-20, 40).
	/// </summary>
	static GameObject Make(string name, Transform parent, float x = 0, float y = 0, params Type[] components)
	{
		GameObject made = new GameObject(name);
		made.transform.SetParent(parent, false);
		made.transform.localPosition = new Vector3(x, y, 0);
		foreach (Type type in components)
			made.AddComponent(type);
		return made;
	}

	/// <summary>
	/// The RectTransform is given at creation so the UI component sits on one; no position is set,
	/// so it starts at the parent's origin.
	/// </summary>
	static T UI<T>(string name, Transform parent) where T : Component
	{
		GameObject made = new GameObject(name, typeof(RectTransform));
		made.transform.SetParent(parent, false);
		return made.AddComponent<T>();
	}

	/// <summary>
	/// Width and height are the full size of a box centred on (x, y): the floor at y -76 with
	/// height 8 spans -80 to -72.
	/// </summary>
	static GameObject Body(string name, GameObject parent, float x, float y, float width, float height, bool trigger, params Type[] components)
	{
		GameObject made = Make(name, parent, x, y);
		BoxCollider2D box = made.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		foreach (Type type in components)
			made.AddComponent(type);
		return made;
	}

	/// <summary>
	/// Every pickup is an 8 by 8 trigger at y -64, within the player's box height. Each gets its
	/// own half-second clip named after it, such as CoinSound, which Collectible.DoCollect plays.
	/// </summary>
	static T Collect<T>(string name, LevelScreen level, float x) where T : Collectible
	{
		GameObject made = Body(name, level.gameObject, x, -64, 8, 8, true, typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(T));
		made.GetComponent<AudioSource>().clip = Clip(name + "Sound", 0.5f);
		return made.GetComponent<T>();
	}

	static LevelScreen Level(string name, int id, GameObject game, GUIManager gui, MusicManager.MusicTag[] tags)
	{
		LevelScreen level = Make(name, game, id * 240, 0).AddComponent<LevelScreen>();
		level.levelId = id;
		level.musicTags = tags;
		// The fog cell is a UI image on the map panel, shifted 12 units per level id, so level 1's
		// sits at x 12.
		level.minimapCellFog = UI<Image>("Fog" + id, gui.panel.transform).gameObject;
		level.minimapCellFog.transform.localPosition = new Vector3(id * 12, 0, 0);
		return level;
	}

	static AudioSource Source(string name, Transform parent, bool loop)
	{
		AudioSource source = Make(name, parent).AddComponent<AudioSource>();
		source.loop = loop;
		source.playOnAwake = false;
		return source;
	}

	static void Source(GameObject target, string clip, float seconds) => target.AddComponent<AudioSource>().clip = Clip(clip, seconds);

	/// <summary>
	/// Mono clips at 8000 samples a second: a 4 second clip has 32000 samples, and the stub works
	/// its length back as 32000 / 8000 = 4. The cast cuts fractions, so 0.3 s gives 2400 samples.
	/// </summary>
	static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false);
}
