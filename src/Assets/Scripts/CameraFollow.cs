/*
 * Moves the camera in whole screen-sized steps of screenX by screenY as the player crosses screen
 * edges. Start waits three frames and then until GUIManager clears blockGui, then snaps to the
 * player's screen. After that, FixedUpdate calls TrackPlayer, which starts TransitionCamera
 * whenever the target screen differs. The transition nearly freezes game time and slides x, then
 * y. It then restores timeScale and raises the static ScreenChange event. transitionStarted blocks
 * tracking during both the start-up wait and a slide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public delegate void OnScreenChange(Vector2 oldPos, Vector2 newPos);
	public static event OnScreenChange ScreenChange;

	public Transform playerFollowFront;
	public Transform playerFollowBack;
	public Player player;
	public float screenX = 240;
	public float screenY = 160;
	public float targetFrontX;
	public float targetBackX;
	public float targetY;
	public float transitionTimeX = 1.5f;
	private float transitionTimeY;
	private bool transitionStarted = false;

	private void Awake()
	{
		// Keeps vertical slides at the same speed per unit as horizontal ones; with the defaults
		// this is 1.5 * 160 / 240 = 1 second.
		transitionTimeY = transitionTimeX * screenY / screenX;
	}

	private IEnumerator Start()
	{
		transitionStarted = true;
		for (int i = 0; i < 3; ++i)
		{
			yield return null;
		}
		while (GUIManager.Instance.blockGui)
		{
			yield return null;
		}
		transitionStarted = false;
		TrackPlayer(true);
		if (ScreenChange != null)
		{
			ScreenChange(new Vector2(-1, -1), new Vector2(transform.position.x, transform.position.y));
		}
	}

	private void FixedUpdate()
	{
		if (transitionStarted == false && player.isDying == false)
		{
			TrackPlayer();
		}
	}

	/// <summary>
	/// Turns truncating int division into rounding down when the signs differ, e.g. a = -50 and b =
	/// 240 gives 0 - 1 = -1 rather than 0.
	/// </summary>
	protected int NegativeFloatDiv(float a, float b)
	{
		if (a * b < 0)
		{
			return ((int)a / (int)b) - 1;
		}
		else
		{
			return (int)a / (int)b;
		}
	}

	public void TrackPlayer(bool snap = false)
	{
		// Adding half a screen before dividing centres screens on multiples of screenX: x = 100
		// gives 220 / 240 = 0, so the target is 0, while x = 130 gives 250 / 240 = 1, so the
		// target is 240.
		targetFrontX = NegativeFloatDiv((playerFollowFront.transform.position.x + (screenX / 2)), screenX) * screenX;
		targetY = NegativeFloatDiv((playerFollowFront.transform.position.y + (screenY / 2)), screenY) * screenY;
		targetBackX = NegativeFloatDiv((playerFollowBack.transform.position.x + (screenX / 2)), screenX) * screenX;
		
		// A move happens only when neither follow point's screen is within 0.1 of the current x,
		// or when y is off; the camera always goes to the back point's screen.
		if ((Mathf.Abs(targetFrontX - transform.position.x) > 0.1f && Mathf.Abs(targetBackX - transform.position.x) > 0.1f) || Mathf.Abs(targetY - transform.position.y) > 0.1f)
		{
			if (snap == true)
			{
				transform.position = new Vector3(targetBackX, targetY, transform.position.z);
			}
			else
			{
				StartCoroutine(TransitionCamera());
			}
		}
	}

	protected IEnumerator TransitionCamera()
	{	
		// Move x
		Time.timeScale = 0.00001f;
		// timeScale near zero pauses gameplay during the slide, and FixedUpdate also skips
		// tracking while this flag is set.
		transitionStarted = true;
		float passedTime = 0f;
		float originalPosX = transform.position.x;
		while (Mathf.Abs(targetBackX - transform.position.x) > 0.01f)
		{
			yield return null;
			if (GUIManager.guiShown == false)
			{
				// Dividing the scaled deltaTime by the tiny timeScale recovers real seconds; no
				// time accumulates while the GUI is shown, so the slide pauses with it.
				passedTime += Time.deltaTime / Time.timeScale;
				transform.position = new Vector3(Mathf.Lerp(originalPosX, targetBackX, passedTime / transitionTimeX), transform.position.y, transform.position.z);
			}
		}
		transform.position = new Vector3(targetBackX, transform.position.y, transform.position.z);
		
		// Move y
		passedTime = 0f;
		float originalPosY = transform.position.y;
		while (Mathf.Abs(targetY - transform.position.y) > 0.1f)
		{
			yield return null;
			if (GUIManager.guiShown == false)
			{
				passedTime += Time.deltaTime / Time.timeScale;
				transform.position = new Vector3(transform.position.x, Mathf.Lerp(originalPosY, targetY, passedTime / transitionTimeY), transform.position.z);
			}
		}
		transform.position = new Vector3(transform.position.x, targetY, transform.position.z);
		Time.timeScale = 1;
		transitionStarted = false;

		if (ScreenChange != null)
		{
			ScreenChange(new Vector2(originalPosX, originalPosY), new Vector2(targetBackX, targetY));
		}
	}
}
