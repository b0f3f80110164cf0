/*
 * Runs the platform-selection screen shown before the game. On start it copies saved settings from
 * a binary file into PlayerPrefs, plays an intro behind a white overlay, then shows a carousel of
 * platform images that the horizontal axis rotates and Submit confirms. Each move fills start and
 * target arrays in UpdateSelection, which AnimateSelection interpolates while updatingSelection
 * blocks further input. Confirming fades music and screen to white, hands the chosen platform to
 * simulationMgr, and steps through logo and intro or continue screens before restoring time scale
 * and disabling this object. While selection music plays, two AudioSources crossfade through the
 * clips listed in selectionMusicOrder.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class PlatformSelection : MonoBehaviour
{
	public AnimationCurve movementCurve;

	public float speed = 1;

	public Text titleText;

	public Image logoImage;

	public Text description;

	public Text introText;

	public int selectedIndex;

	public GameObject[] selectionImages;

	public SpriteRenderer[] selectionBorders;

	public GameObject platformsContainer;

	public GameObject gameContainer;

	public SimulatedPlatform simulationMgr;

	public SimulatedPlatform.VirtualPlatform[] platforms;

	public Image whiteFade;

	public float fadeSpeed;

	public Camera selectionCamera;

	public AudioSource selectionMusic;

	public AudioClip[] selectionMusicClips;

	public int[] selectionMusicOrder;

	public AudioSource changeSelectionSound, playSelectionSound;

	public AudioClip[] changeSelectionClips;

	public string[] descriptionTexts;

	public GameObject playContainer;

	public static bool showSelection = true;

	public bool isDemo;

	public Text notAvailableText;

	public GameObject[] demoObjects;

	public System.Collections.Generic.List<SimulatedPlatform.VirtualPlatform> demoPlatforms;

	public int demoStartIndex;

	public AudioMixer audioMixer;

	public GameObject introCanvas, introLogo, introGameText, continueText, gameCamera, musicManager;

	public AudioClip logoSoundLight, logoSoundHeavy, introTextSound, continueTextSound;

	protected bool selectionMusicPlaying = true;
	protected bool playingIntro = true;

	protected AudioSource[] musicAudioSources;
	protected int currentMusicIndex;
	protected int activeMusicAudioSource;

	protected bool updatingSelection;
	protected float[] finalPos;
	protected float[] startPos;
	protected Vector2[] finalBorderSize;
	protected Vector2[] startBorderSize;
	protected Vector3[] finalImageScale;
	protected Vector3[] startImageScale;

	protected Material whiteFadeMat;
	protected float currentWhiteAlpha;

	protected bool skipIntro;

	protected bool canSkipIntro;

	/// <summary>
	/// Hides the game and makes the white overlay fully opaque so the intro fades in from white. It
	/// also builds the two-source music pair: the second source is added to the same object and
	/// copies the first one's mixer group, so both crossfading sources go to the same mixer output.
	/// </summary>
	void Awake()
	{
		gameContainer.SetActive(false);
		whiteFade.gameObject.SetActive(true);
		whiteFadeMat = whiteFade.material;
		whiteFadeMat.SetColor("_Color", new Color(1, 1, 1, 1));

		playingIntro = true;
		playContainer.GetComponent<Animator>().SetBool("Show", false);

		// The not-available label is active only in demo builds but starts transparent;
		// AnimateSelection raises its alpha to 1 when the chosen platform is not in demoPlatforms.
		notAvailableText.gameObject.SetActive(isDemo);
		Color color = notAvailableText.color;
		color.a = 0;
		notAvailableText.color = color;

		foreach (GameObject obj in demoObjects)
		{
			obj.SetActive(isDemo);
		}

		musicAudioSources = new AudioSource[2];
		musicAudioSources[0] = selectionMusic;
        AudioSource source = selectionMusic.gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
		source.loop = true;
		source.outputAudioMixerGroup = musicAudioSources[0].outputAudioMixerGroup;
		musicAudioSources[1] = source;
	}

	/// <summary>
	/// LoadSettings must run first because it writes the saved SelectedPlatform into PlayerPrefs,
	/// and that key is read right after.
	/// </summary>
	private IEnumerator Start()
	{
		LoadSettings();

		if (!isDemo)
		{
			selectedIndex = PlayerPrefs.GetInt("SelectedPlatform", 0);
		}
		else
		{
			selectedIndex = demoStartIndex;
		}

		//If we don't show the selection then we jump right into the game
		if (!showSelection)
		{
			// updatingSelection stays true so Update ignores carousel input while the game intros
			// run; ShowGameIntros clears it when it finishes.
			updatingSelection = true;
			HideSelectionShowGame();
			whiteFade.gameObject.SetActive(false);
			yield return new WaitForSecondsRealtime(1f);
			yield return StartCoroutine(ShowGameIntros());
			yield break;
		}

		//Scale the text components according to the screen resolution
		int newScale = (Screen.height - 140) / 400 + 1;
		Vector3 newScaleVector = new Vector3(newScale, newScale, 1);
		titleText.rectTransform.localScale = newScaleVector;
		logoImage.rectTransform.localScale = newScaleVector;
		description.rectTransform.localScale = newScaleVector;
		introText.rectTransform.localScale = newScaleVector;
		titleText.rectTransform.position += new Vector3(0, 5 * (newScale - 1), 0);
		// The horizontal anchors span 0.9 of the width divided by the scale, so the scaled text
		// keeps about the same on-screen width; at scale 2 they run from 0.275 to 0.725.
		description.rectTransform.anchorMin = new Vector2(0.5f - 0.45f / newScale, description.rectTransform.anchorMin.y);
		description.rectTransform.anchorMax = new Vector2(0.5f + 0.45f / newScale, description.rectTransform.anchorMin.y);

		// These arrays are sized from selectionImages. selectionBorders, descriptionTexts and
		// platforms are indexed with the same index, so each needs at least as many entries.
		finalPos = new float[selectionImages.Length];
		startPos = new float[selectionImages.Length];
		finalBorderSize = new Vector2[selectionImages.Length];
		startBorderSize = new Vector2[selectionImages.Length];
		finalImageScale = new Vector3[selectionImages.Length];
		startImageScale = new Vector3[selectionImages.Length];
		// Places the carousel at the saved index instantly, before any of it is visible.
		UpdateSelection(false);

		introText.gameObject.SetActive(true);
		titleText.gameObject.SetActive(false);
		logoImage.gameObject.SetActive(false);
		description.gameObject.SetActive(false);
		platformsContainer.SetActive(false);

		currentMusicIndex = 0;
		activeMusicAudioSource = 0;
        // The first clip in selectionMusicOrder starts on source 0 at zero volume. FadeMusic then
        // raises the volume, and UpdateSelectionMusic watches for the crossfade point.
        musicAudioSources[activeMusicAudioSource].clip = selectionMusicClips[selectionMusicOrder[currentMusicIndex]];
        musicAudioSources[activeMusicAudioSource].Play();
        musicAudioSources[0].volume = 0;
        musicAudioSources[1].volume = 0;
        StartCoroutine(FadeMusic(true));
        StartCoroutine(UpdateSelectionMusic());

        yield return StartCoroutine(FadeWhite(0f));
		// The intro can be skipped only once the screen is fully clear. When it is skipped,
		// skipIntro stops Start from running FadeToSelection a second time after the 5.9 second
		// wait.
		canSkipIntro = true;
		yield return new WaitForSeconds(5.9f);
		if (!skipIntro)
			yield return StartCoroutine(FadeToSelection());
	}

	/// <summary>
	/// The intro text is swapped for the selection UI while the screen is fully white. playingIntro
	/// is cleared only after the overlay fades back, so carousel input starts once the carousel is
	/// visible.
	/// </summary>
	protected IEnumerator FadeToSelection()
	{
		canSkipIntro = false;
		yield return StartCoroutine(FadeWhite(1));
		introText.gameObject.SetActive(false);
		titleText.gameObject.SetActive(true);
		logoImage.gameObject.SetActive(true);
		description.gameObject.SetActive(true);
		platformsContainer.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		yield return StartCoroutine(FadeWhite(0));
		playingIntro = false;
		playContainer.GetComponent<Animator>().SetBool("Show", true);
	}

	void Update()
	{
		if(playingIntro && canSkipIntro)
		{
			if(Input.GetButtonUp("Submit"))
			{
				skipIntro = true;
				StartCoroutine(FadeToSelection());
			}
		}

		//Don't update input if we're animating the selection
		if (!updatingSelection && !playingIntro)
		{
			// UpdateSelection sets updatingSelection at once, so holding the axis moves one step
			// per finished animation rather than one step per frame.
			if (Input.GetAxis("Horizontal") < -.01f)
			{
				// Adding the length before the modulo keeps the index non-negative: with 5 images,
				// moving left from 0 gives (0-1+5)%5 = 4.
				selectedIndex = (selectedIndex - 1 + selectionImages.Length) % selectionImages.Length;
				PlayChangeSelectionSound();
				UpdateSelection(true);
			}
			else if (Input.GetAxis("Horizontal") > .01f)
			{
				selectedIndex = (selectedIndex + 1) % selectionImages.Length;
				PlayChangeSelectionSound();
				UpdateSelection(true);
			}
			else if (Input.GetButtonUp("Submit"))
			{
				//If we're not in the demo save the selection
				if (!isDemo)
				{
					// The selection goes into PlayerPrefs first because SaveSettings reads every
					// value it writes back from PlayerPrefs.
					PlayerPrefs.SetInt("SelectedPlatform", selectedIndex);
					SaveSettings();
				}

				//If we're not on the demo or the platform we select is available in demo
				if (!isDemo || demoPlatforms.Contains(platforms[selectedIndex]))
				{
					playSelectionSound.Play();

					StartCoroutine(AnimatePlaySelection());
					// The flag is static, so it stays false for the rest of the running session,
					// and a later Start of this component skips straight to the game intros.
					showSelection = false;
				}
			}
		}
	}

	protected void PlayChangeSelectionSound()
	{
		// With no clips assigned, the source replays whatever clip it already holds.
		if (changeSelectionClips.Length > 0)
		{
			changeSelectionSound.clip = changeSelectionClips[Random.Range(0, changeSelectionClips.Length)];
		}
		changeSelectionSound.Play();
	}

	/// <summary>
	/// Selected image: x 0, scale 1, border 660x440, z 9 so it draws in front. Other images: scale
	/// 0.67, border 450x300, z 10, with x taken from their wrapped offset. With animate false the
	/// values are applied directly; with animate true the current values become the start and the
	/// targets the final values for AnimateSelection.
	/// </summary>
	protected void UpdateSelection(bool animate)
	{
		updatingSelection = true;

		for (int i = 0; i < selectionImages.Length; i++)
		{
			if (selectedIndex == i)
			{
				if (!animate)
				{
					selectionImages[i].transform.localScale = new Vector3(1, 1, 1);
					selectionBorders[i].size = new Vector2(660, 440);
					selectionImages[i].transform.parent.localPosition = new Vector3(0, 0, 9);
				}
				else
				{
					finalPos[i] = 0;
					startPos[i] = selectionImages[i].transform.parent.localPosition.x;
					finalBorderSize[i] = new Vector2(660, 440);
					startBorderSize[i] = selectionBorders[i].size;
					finalImageScale[i] = new Vector3(1, 1, 1);
					startImageScale[i] = selectionImages[i].transform.localScale;
				}
			}
			else
			{
				// dist is the signed carousel offset, wrapped around half the count. With 5 images
				// and selectedIndex 0, image 4 gives (4+2+5)%5-2 = -1 (one slot left), and image 2
				// gives (2+2+5)%5-2 = 2.
				int dist = ((i - selectedIndex + selectionImages.Length / 2 + selectionImages.Length) % selectionImages.Length) - selectionImages.Length / 2;

				if (!animate)
				{
					selectionImages[i].transform.localScale = new Vector3(.67f, .67f, 1);
					selectionBorders[i].size = new Vector2(450, 300);
					// x = 105·sign(dist) + 463·dist leaves extra room beside the larger centre
					// image: dist 1 gives 568 and dist -2 gives -1031.
					selectionImages[i].transform.parent.localPosition = new Vector3(105 * Mathf.Sign(dist) + 463 * dist, 0, 10);
				}
				else
				{
					finalPos[i] = 105 * Mathf.Sign(dist) + 463 * dist;
					startPos[i] = selectionImages[i].transform.parent.localPosition.x;
					finalBorderSize[i] = new Vector2(450, 300);
					startBorderSize[i] = selectionBorders[i].size;
					finalImageScale[i] = new Vector3(.67f, .67f, 1);
					startImageScale[i] = selectionImages[i].transform.localScale;

					// An image whose side changes, because it wraps from one end of the carousel
					// to the other, starts at its final position instead of sliding across the
					// centre. The startPos check leaves out the image that was centred at x 0.
					if (Mathf.Sign(finalPos[i]) != Mathf.Sign(startPos[i]) && startPos[i] != 0)
					{
						startPos[i] = finalPos[i];
					}
				}
			}
		}

		// Instant updates set the description now; animated ones swap it halfway through, while
		// the description is collapsed.
		if (!animate)
		{
			description.text = descriptionTexts[selectedIndex];
			updatingSelection = false;
		}
		else
		{
			StartCoroutine(AnimateSelection());
		}
	}

	/// <summary>
	/// currentTime goes from 0 to 1 at speed per second, is shaped by movementCurve, and drives the
	/// interpolation of every image from its start to its final values. The play prompt is hidden
	/// for the whole animation.
	/// </summary>
	protected IEnumerator AnimateSelection()
	{
		updatingSelection = true;

		float currentTime = 0;
		float originalHeight = description.rectTransform.rect.height;
		Vector2 descriptionSize = description.rectTransform.sizeDelta;
		bool changedText = false;

		playContainer.GetComponent<Animator>().SetBool("Show", false);

		if (isDemo)
		{
			Color alpha = notAvailableText.color;
			alpha.a = 0;
			notAvailableText.color = alpha;
		}

		while (currentTime < 1)
		{
			currentTime = Mathf.Clamp01(currentTime + Time.deltaTime * speed);
			float percentage = movementCurve.Evaluate(currentTime);
			for (int i = 0; i < selectionImages.Length; i++)
			{
				selectionImages[i].transform.localScale = Vector3.Lerp(startImageScale[i], finalImageScale[i], percentage);
				selectionBorders[i].size = Vector2.Lerp(startBorderSize[i], finalBorderSize[i], percentage);
				selectionImages[i].transform.parent.localPosition = new Vector3(Mathf.Lerp(startPos[i], finalPos[i], percentage), 0, i == selectedIndex ? 9 : 10);
			}

			// The description height falls linearly to 0 by t 0.4 and is held at -10 between 0.4
			// and 0.6, where the text is swapped once. It then grows back: at t 0.8 it is
			// originalHeight·(0.8-0.6)/0.4, half its height.
			if(currentTime > 0.4f && currentTime < 0.6f)
			{
				descriptionSize.y = -10;
				if (!changedText)
				{
					description.text = descriptionTexts[selectedIndex];
					changedText = true;
				}
			}
			else
			{
				descriptionSize.y = currentTime <= 0.5f ? originalHeight * (0.4f - currentTime) / 0.4f : originalHeight * (currentTime - 0.6f) / 0.4f;
			}
			description.rectTransform.sizeDelta = descriptionSize;

			yield return null;
		}

		descriptionSize.y = originalHeight;
		description.rectTransform.sizeDelta = descriptionSize;

		updatingSelection = false;

		// The play prompt returns only for platforms playable in this build; otherwise the
		// not-available label becomes opaque.
		if (!isDemo || demoPlatforms.Contains(platforms[selectedIndex]))
		{
			playContainer.GetComponent<Animator>().SetBool("Show", true);
		}
		else
		{
			Color alpha = notAvailableText.color;
			alpha.a = 1;
			notAvailableText.color = alpha;
		}
	}

	/// <summary>
	/// The overlay alpha moves toward the target by fadeSpeed per unscaled second, clamped so it
	/// lands exactly on the target and ends the loop. Unscaled time keeps the fade running while
	/// timeScale is nearly zero after HideSelectionShowGame.
	/// </summary>
	protected IEnumerator FadeWhite(float targetAlpha)
	{
		currentWhiteAlpha = whiteFadeMat.GetColor("_Color").a;
		while (currentWhiteAlpha != targetAlpha)
		{
			if (currentWhiteAlpha < targetAlpha)
			{
				currentWhiteAlpha = Mathf.Clamp(currentWhiteAlpha + Time.unscaledDeltaTime * fadeSpeed, 0, targetAlpha);
			}
			else
			{
				currentWhiteAlpha = Mathf.Clamp(currentWhiteAlpha - Time.unscaledDeltaTime * fadeSpeed, targetAlpha, 1);
			}
			whiteFadeMat.SetColor("_Color", new Color(1, 1, 1, currentWhiteAlpha));
			yield return null;
		}

	}

	/// <summary>
	/// The music fade-out runs alongside the white fade, and the game is swapped in while the
	/// screen is fully white.
	/// </summary>
	protected IEnumerator AnimatePlaySelection()
	{
		updatingSelection = true;
		StartCoroutine(FadeMusic(false));
		yield return StartCoroutine(FadeWhite(1.0f));
		yield return new WaitForSeconds(0.1f);

		HideSelectionShowGame();
		yield return StartCoroutine(FadeWhite(0));

		yield return StartCoroutine(ShowGameIntros());
	}

	/// <summary>
	/// Plays one of two logo sounds depending on the chosen platform, then waits for Submit, Cancel
	/// or Fire1. It next shows the intro text if no coins are saved, or the continue text
	/// otherwise, and waits again. Only then does it restore normal time, re-enable the music
	/// manager and GUI, and disable this object. All waits use real time because timeScale is
	/// nearly zero here.
	/// </summary>
	protected IEnumerator ShowGameIntros()
	{
		introLogo.SetActive(true);

		if (platforms[selectedIndex] == SimulatedPlatform.VirtualPlatform.ColorNSBOS || platforms[selectedIndex] == SimulatedPlatform.VirtualPlatform.SomeToyAdvanced || platforms[selectedIndex] == SimulatedPlatform.VirtualPlatform.Emulator)
			changeSelectionSound.PlayOneShot(logoSoundLight);
		else
			changeSelectionSound.PlayOneShot(logoSoundHeavy);

		yield return new WaitForSecondsRealtime(1f);

		// The one-second real-time wait above means a button released during that second does not
		// pass this screen.
		while (!Input.GetButtonUp("Submit") && !Input.GetButtonUp("Cancel") && !Input.GetButtonUp("Fire1"))
			yield return null;

		introLogo.SetActive(false);

		//If we're starting a new game
		if (GameProgress.Instance.CoinsCollected <= 0)
		{
			introGameText.SetActive(true);
			changeSelectionSound.PlayOneShot(introTextSound);
		}
		else //If we had saved coins
		{
			continueText.SetActive(true);
			changeSelectionSound.PlayOneShot(continueTextSound);
		}

		yield return new WaitForSecondsRealtime(1f);

		while (!Input.GetButtonUp("Submit") && !Input.GetButtonUp("Cancel") && !Input.GetButtonUp("Fire1"))
			yield return null;

		Time.timeScale = 1;
		musicManager.SetActive(true);

		GUIManager.Instance.blockGui = false;
		GUIManager.guiShown = false;
		introCanvas.SetActive(false);
		gameObject.SetActive(false);
		updatingSelection = false;
	}

	private void HideSelectionShowGame()
	{
		Time.timeScale = .00001f;//So the timer/SkyInit still run
		//Hide and show stuff
		simulationMgr.selectedPlatform = platforms[selectedIndex];
		gameContainer.SetActive(true);
		titleText.gameObject.SetActive(false);
		logoImage.gameObject.SetActive(false);
		description.gameObject.SetActive(false);
		musicManager.SetActive(false);
		gameCamera.transform.localPosition = new Vector3(0, 1440, -10);
		introCanvas.SetActive(true);
		introLogo.SetActive(false);
		introGameText.SetActive(false);
		GUIManager.Instance.blockGui = true;
		GUIManager.guiShown = true;
		// From here the selection camera draws only the UI layer and clears only depth, so the
		// intro canvas shows over the game camera's image.
		selectionCamera.cullingMask = LayerMask.GetMask("UI");
		selectionCamera.clearFlags = CameraClearFlags.Depth;
	}

	/// <summary>
	/// Fading in raises only the active source until it reaches 1; fading out lowers both sources
	/// and clamps them at 0. Setting selectionMusicPlaying to false here also ends
	/// UpdateSelectionMusic's loops.
	/// </summary>
	protected IEnumerator FadeMusic(bool fadeIn = true)
	{
		selectionMusicPlaying = fadeIn;
		while ((fadeIn && musicAudioSources[activeMusicAudioSource].volume < 1) || (!fadeIn && (musicAudioSources[0].volume > 0 || musicAudioSources[1].volume > 0)))
		{
			if (fadeIn)
			{
				musicAudioSources[activeMusicAudioSource].volume += Time.deltaTime * fadeSpeed;
			}
			else
			{
				musicAudioSources[0].volume = Mathf.Clamp(musicAudioSources[0].volume - Time.deltaTime * fadeSpeed, 0, 1);
				musicAudioSources[1].volume = Mathf.Clamp(musicAudioSources[1].volume - Time.deltaTime * fadeSpeed, 0, 1);
			}
			yield return null;
		}
	}

	protected IEnumerator UpdateSelectionMusic()
	{
		//Start the crossfade when the current clip reaches 90% of its length
		while (selectionMusicPlaying)
		{
			// The crossfade starts at 90% of the active clip: for a 60 second clip, at 54 seconds.
			if (musicAudioSources[activeMusicAudioSource].time < musicAudioSources[activeMusicAudioSource].clip.length * 0.9f)


			{
				yield return null;
				continue;
			}

			//Swap the audio source
			activeMusicAudioSource = (activeMusicAudioSource + 1) % 2;
			//Set the next clip
			currentMusicIndex = (currentMusicIndex + 1) % selectionMusicOrder.Length;
			musicAudioSources[activeMusicAudioSource].clip = selectionMusicClips[selectionMusicOrder[currentMusicIndex]];
			musicAudioSources[activeMusicAudioSource].Play();
			// The incoming source is set to the outgoing source's playback position, so it enters
			// at that point rather than from the start of its clip.
			musicAudioSources[activeMusicAudioSource].time = musicAudioSources[(activeMusicAudioSource + 1) % 2].time;
			while (selectionMusicPlaying && musicAudioSources[activeMusicAudioSource].time >= musicAudioSources[activeMusicAudioSource].clip.length * .9f)
			{
				// Outgoing volume is ten times the incoming clip's remaining seconds, and
				// AudioSource volume is capped at 1, so the blend happens in the last 0.1 s. With
				// 0.05 s left, both sources are at 0.5. The loop ends once the incoming position
				// falls back below 90%.
				musicAudioSources[(activeMusicAudioSource + 1) % 2].volume = (musicAudioSources[activeMusicAudioSource].clip.length - musicAudioSources[activeMusicAudioSource].time) * 10;
				musicAudioSources[activeMusicAudioSource].volume = 1 - musicAudioSources[(activeMusicAudioSource + 1) % 2].volume;
				yield return null;
			}
			if (selectionMusicPlaying)
			{
				// Settles the pair at exact 0 and 1, unless a FadeMusic fade-out has already taken
				// over the volumes.
				musicAudioSources[(activeMusicAudioSource + 1) % 2].volume = 0;
				musicAudioSources[activeMusicAudioSource].volume = 1f;
			}
		}
	}

    /// <summary>
    /// Writes four 32-bit ints in a fixed order (SoundVol, MusicVol, SelectedPlatform,
    /// RandomizeSeed), using the given defaults for missing keys. LoadSettings reads them back in
    /// the same order, so the two methods must change together.
    /// </summary>
    public static void SaveSettings()
    {
		//Open a BinaryWriter to a file in persistent data path
		System.IO.FileStream fileStream = System.IO.File.OpenWrite(Application.persistentDataPath + "/settings.dat");
		System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fileStream);

		//Save the preferences in the file
		writer.Write(PlayerPrefs.GetInt("SoundVol", 5));
		writer.Write(PlayerPrefs.GetInt("MusicVol", 4));
		writer.Write(PlayerPrefs.GetInt("SelectedPlatform", 0));
		writer.Write(PlayerPrefs.GetInt("RandomizeSeed", GameProgress.randomizeSeed));

		//Close writer
		writer.Close();
		fileStream.Close();
	}

	/// <summary>
	/// When the file does not exist, nothing is read and PlayerPrefs and the mixer keep their
	/// current values.
	/// </summary>
	protected void LoadSettings()
	{
		Debug.Log(Application.persistentDataPath + "/settings.dat");

		//If the file exists
		if (System.IO.File.Exists(Application.persistentDataPath + "/settings.dat"))
		{
			//Open a BinaryReader to a file in persistent data path
			System.IO.FileStream fileStream = System.IO.File.OpenRead(Application.persistentDataPath + "/settings.dat");
			System.IO.BinaryReader reader = new System.IO.BinaryReader(fileStream);

			//Read preferences and store them in PlayerPrefs
			int sfxVol = reader.ReadInt32();
			PlayerPrefs.SetInt("SoundVol", sfxVol);
			// Level 0 mutes at -80 dB; other levels drop 5 dB per step below level 5, so level 4
			// gives -5 and level 1 gives -20.
			audioMixer.SetFloat("SoundVol", sfxVol == 0 ? -80 : -5 * (5 - sfxVol));
			int musicVol = reader.ReadInt32();
			PlayerPrefs.SetInt("MusicVol", musicVol);
			audioMixer.SetFloat("MusicVol", musicVol == 0 ? -80 : -5 * (5 - musicVol));
			PlayerPrefs.SetInt("SelectedPlatform", reader.ReadInt32());
			// The seed goes both into PlayerPrefs and straight into the static
			// GameProgress.randomizeSeed.
			int randomizeSeed = reader.ReadInt32();
			PlayerPrefs.SetInt("RandomizeSeed", randomizeSeed);
			GameProgress.randomizeSeed = randomizeSeed;
			Debug.Log("Loaded settings: soundVol=" + PlayerPrefs.GetInt("SoundVol", -1) + " musicVol=" + PlayerPrefs.GetInt("MusicVol", -1) + " platform=" + PlayerPrefs.GetInt("SelectedPlatform", -1) + " seed=" + PlayerPrefs.GetInt("RandomizeSeed", -1));
			
			//Close reader
			reader.Close();
			fileStream.Close();
		}
	}
}
