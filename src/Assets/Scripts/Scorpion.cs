/*
 * Enemy that, on death, stops its Moving component, optionally flips its sprite upside down, and
 * slides down or up by dieOffsetY over dieOffsetTime; Respawn undoes the flip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scorpion : Damager
{
	public float dieOffsetY = 0f;
	public float dieOffsetTime = 0f;
	
	public bool flipOnDeath = false;

	public bool useCustomAnimSpeed;
	public float customAnimSpeed = 0.5f;

	protected override void Start()
	{
		base.Start();
		if (useCustomAnimSpeed)
		{
			GetComponent<Animator>().SetFloat("AnimSpeed", customAnimSpeed);
		}
	}
	
	public override void Die()
	{
		base.Die();
		GetComponent<Moving>().isMoving = false;
		if (flipOnDeath)
		{
			GetComponent<SpriteRenderer>().flipY = true;
		}

		if (dieOffsetY != 0f)
		{
			StartCoroutine(OffsetOnDeath());
		}
	}

	public override void Respawn()
	{
		base.Respawn();
		if (flipOnDeath)
		{
			GetComponent<SpriteRenderer>().flipY = false;
		}
	}

	protected IEnumerator OffsetOnDeath()
	{
		Vector3 startPos = transform.localPosition;
		Vector3 endPos = startPos + new Vector3(0, dieOffsetY, 0);
		float currentTime = 0f;
		// Clamp01 holds the end point; with dieOffsetTime 0, the ratio is infinite, clamps to 1,
		// and the move finishes in one frame.
		while (currentTime <= dieOffsetTime)
		{
			yield return null;
			currentTime += Time.deltaTime;
			transform.localPosition = Vector3.Lerp(startPos, endPos, Mathf.Clamp01(currentTime / dieOffsetTime));
		}
	}
}
