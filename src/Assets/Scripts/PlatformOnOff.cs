/*
 * Platform that cycles between solid and passable while its level screen is active. It stays on
 * for timeOn, flickering over the last four flickerTime periods, then stays off for timeOff.
 * Respawn restores startOn and sets currentTime to startTime, which shortens the first cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformOnOff : Respawnable
{
	public float timeOn;
	public float timeOff;
	public bool startOn = true;
	public float startTime;

	public Sprite onSprite;
	public Sprite offSprite;

	public float flickerTime = 0.1f;

	protected float currentTime = 0f;
	protected bool isFlickering = false;
	protected bool isOn = true;
	protected SpriteRenderer mySprite;
	protected Collider2D myCollider;

	protected override void Start()
	{
		myCollider = GetComponent<Collider2D>();
		mySprite = GetComponent<SpriteRenderer>();
		base.Start();
	}

	protected override void Update()
	{
		if (isMoving == true)
		{
			currentTime += Time.deltaTime;
			if (isFlickering == false)
			{
				// Flickering begins 4 * flickerTime before the on period ends, e.g. timeOn 2 and
				// flickerTime 0.1 start it at 1.6 s.
				if (currentTime >= (isOn ? (timeOn - (4 * flickerTime)) : timeOff))
				{
					if (isOn == true)
					{
						StartCoroutine(Flicker());
					}
					else
					{
						isOn = !isOn;
						ChangeState();
					}
				}
			}
		}
	}

	public override void Respawn(bool forceRespawn = false)
	{
		base.Respawn(forceRespawn);
		StopAllCoroutines();
		isFlickering = false;
		isOn = startOn;
		ChangeState();
		currentTime = startTime;
	}

	protected void ChangeState()
	{
		currentTime = 0;
		myCollider.enabled = isOn;
		mySprite.sprite = isOn ? onSprite : offSprite;
	}

	protected IEnumerator Flicker()
	{
		isFlickering = true;
		for (int i = 0; i < 4; i++)
		{
			mySprite.sprite = (i % 2 == 1) ? onSprite : offSprite;
			// The final wait fills the rest of timeOn: with the numbers above, currentTime is
			// about 1.9 after three waits, so it waits 0.1 more; ChangeState then zeroes
			// currentTime.
			yield return new WaitForSeconds((i < 3) ? flickerTime : (timeOn - currentTime));
		}
		isFlickering = false;
		isOn = false;
		ChangeState();
	}
}
