/*
 * Wall trap that fires its arrow every fireInterval seconds while its level screen is active,
 * after an optional first delay of fireDelay. Shortly before each shot it resets the arrow and
 * slides it from local x -1 to -4 with its collider off. Firing just sets arrow.isMoving. Respawn
 * stops the arrow, clears coroutines and returns the timer to its start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WallArrow : Respawnable
{
	public float fireInterval = 4f;
	public float fireDelay;

	public Arrow arrow;

	protected float currentTime;
	protected bool waitingDelay = true;
	protected bool repositionArrow = true;
	protected float repositionTime = 0.5f;

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
		if (isMoving == true)
		{
			currentTime += Time.deltaTime;

			// Check the delay on the first fire
			if (waitingDelay == true)
			{
				waitingDelay = currentTime < fireDelay;
				// Jumping to fireInterval fires the first shot on this frame; Respawn already
				// placed the arrow and left repositionArrow false, so no slide runs before it.
				currentTime = waitingDelay ? currentTime : fireInterval;
			}

			if (waitingDelay == false)
			{
				// Setup arrow position
				if (repositionArrow == true && currentTime >= fireInterval - repositionTime)
				{
					StartCoroutine(AnimateRepositionArrow());
					repositionArrow = false;
				}

				// Fire the arrow
				if (currentTime >= fireInterval)
				{
					arrow.isMoving = true;
					currentTime = 0;
					repositionArrow = true;
				}
			}
		}
	}

	protected IEnumerator AnimateRepositionArrow()
	{
		ResetArrow();

		arrow.gameObject.GetComponent<Collider2D>().enabled = false;
		arrow.isMoving = false;

		Vector3 newPos = new Vector3(-1f, 0f, 5f);
		arrow.transform.localPosition = newPos;

		// With the defaults, the slide spans currentTime 3.5 to 3.65, e.g. x is -2.5 at 3.575;
		// Update advances currentTime each frame while this loop reads it.
		float totalTime = fireInterval - repositionTime * 0.7f;
		float startTime = fireInterval - repositionTime;
		while (currentTime < totalTime)
		{
			newPos.x = Mathf.Lerp(-1f, -4f, (currentTime - startTime) / (totalTime - startTime));
			arrow.transform.localPosition = newPos;
			yield return null;
		}

		arrow.transform.localPosition = new Vector3(-4f, 0f, 5f);
		arrow.gameObject.GetComponent<Collider2D>().enabled = true;
	}

	public override void Respawn(bool forceRespawn = false)
	{
		base.Respawn(forceRespawn);
		arrow.isMoving = false;
		// A zero fireDelay skips the wait and starts the timer at fireInterval, so the arrow fires
		// on the first active frame.
		waitingDelay = fireDelay > 0f;
		repositionArrow = false;
		currentTime = waitingDelay ? 0f : fireInterval;
		StopAllCoroutines();
		ResetArrow();
	}

	protected void ResetArrow()
	{
		arrow.transform.localPosition = new Vector3(-4f, 0f, 5f);
		arrow.gameObject.GetComponent<Collider2D>().enabled = true;
		arrow.gameObject.GetComponent<SpriteRenderer>().enabled = true;
		arrow.hit = false;
	}
}
