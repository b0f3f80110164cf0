/*
 * Plate pressed once, either by the player touching it or by a bullet entering its trigger. It
 * then interpolates the target's sprite size, and optionally its Rigidbody2D position, from the
 * original values to newSize and newPos over transitionTime. A wall-move sound plays during the
 * move and fades out in two steps. It registers with GameProgress and reports activation: true
 * when live, false when restored. Load reads only the activated flag after the id that Save wrote,
 * and applies the end state instantly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PressurePlate : MonoBehaviour
{
	public int plateId = -1;
	public GameObject target;
	public float transitionTime;
	public float initialWaitTime = 0.2f;
	public bool triggerPressAnimation = true;
	public Vector2 newSize;
	public Vector3 newPos;
	public bool ignorePosition = false;
	public AudioClip pressSound;
	public AudioSource wallMoveSoundSource;
	public bool lockedId;

	protected bool activated;
	protected Animator anim;
	protected Vector2 originalSize;
	protected Vector3 originalPos;

	private void Start()
	{
		// newPos is entered relative to the target's parent and is world space from here on, as
		// MovePosition and transform.position below expect.
		newPos += target.transform.parent.position;
		originalSize = target.GetComponent<SpriteRenderer>().size;
		originalPos = target.transform.position;
		anim = GetComponent<Animator>();
		if (wallMoveSoundSource == null)
		{
			wallMoveSoundSource = GetComponent<AudioSource>();
		}
		GameProgress.Instance.RegisterPressurePlate(this);
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		// collision.enabled is false for disabled contacts, so such touches do not press the
		// plate.
		if (activated == false && collision.enabled == true && collision.gameObject.CompareTag("Player"))
		{
			ActivatePlate();
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (activated == false && collision.gameObject.CompareTag("Bullet"))
		{
			ActivatePlate();
		}
	}

	protected void ActivatePlate()
	{
		activated = true;

		if (triggerPressAnimation == true)
		{
			anim.SetTrigger("Pressed");
			
			// PlayOneShot's volume scale multiplies the source volume, so 1/volume lifts the press
			// sound: a source at 0.5 gets scale 2.
			float volume = GetComponent<AudioSource>().volume;
			// Sound adjustment, because I forgot to up the sounds in Ableton
			GetComponent<AudioSource>().PlayOneShot(pressSound, volume > 0 ? 1f/volume : 1f);
		}

		if (GetComponent<BoxCollider2D>() != null)
		{
			// Flattens the box collider to 10 by 1, lifted 0.5; Load repeats this so a restored
			// plate has the same shape.
			GetComponent<BoxCollider2D>().size = new Vector2(10f, 1f);
			GetComponent<BoxCollider2D>().offset = new Vector2(0f, 0.5f);
		}

		GameProgress.Instance.ActivatePressurePlate(this, true);
		StartCoroutine(TransitionTarget());
	}

	protected IEnumerator TransitionTarget()
	{
		// Each frame moves by the fraction 1 - remaining / transitionTime: transitionTime 2 with
		// 0.5 remaining is 0.75 of the way. A transitionTime of 0 skips the loop and the wall
		// sound.
		float remainingTime = transitionTime;
		SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
		if (initialWaitTime > 0f)
		{
			yield return new WaitForSeconds(initialWaitTime);
		}
		if (remainingTime > 0f)
		{
			wallMoveSoundSource.Play();
		}
		while (remainingTime > 0f)
		{
			remainingTime -= Time.deltaTime;
			sprite.size = originalSize + ((newSize - originalSize) * (1 - (remainingTime / transitionTime)));

			if (ignorePosition == false)
			{
				target.GetComponent<Rigidbody2D>().MovePosition(originalPos + ((newPos - originalPos) * (1 - (remainingTime / transitionTime))));
			}
			
			yield return null;
		}
		// The last loop step can push remainingTime below zero and overshoot slightly, so the
		// exact end size and position are set here.
		sprite.size = newSize;
		if (ignorePosition == false)
		{
			target.transform.position = newPos;
		}

		// Fade out the wall move sound
		float volume = wallMoveSoundSource.volume;
		// Volume drops to 2/3 and then 1/3 over 0.3 s, and is restored after Stop so the next Play
		// starts at the original level.
		wallMoveSoundSource.volume = volume/1.5f;
		yield return new WaitForSeconds(0.15f);
		wallMoveSoundSource.volume = volume/3f;
		yield return new WaitForSeconds(0.15f);
		wallMoveSoundSource.Stop();
		wallMoveSoundSource.volume = volume;
	}

	// Used for generating pressure plate IDs in the editor
	void OnValidate()
	{
		GenerateId();
	}
	
	void Reset()
	{
		GenerateId();
	}

	void GenerateId()
	{
		if (lockedId)
		{
			return;
		}
		// Clearing to -1 first keeps this plate's own old id from blocking itself in the search.
		plateId = -1;
		PressurePlate[] plates = FindObjectsOfType<PressurePlate>();

		int id = 0;
		while (plateId == -1)
		{
			bool valid = true;
			foreach (PressurePlate plate in plates)
			{
				if (id == plate.plateId)
				{
					valid = false;
					break;
				}
			}

			if (valid == true)
			{
				plateId = id;
				break;
			}

			++id;
		}
	}

	public void Save(System.IO.BinaryWriter writer)
	{
		writer.Write(plateId);
		writer.Write(activated);
	}

	public void Load(System.IO.BinaryReader reader)
	{
		activated = reader.ReadBoolean();
		if (activated == true)
		{
			if (triggerPressAnimation == true)
			{
				anim.SetTrigger("Pressed");
			}

			if (GetComponent<BoxCollider2D>() != null)
			{
				GetComponent<BoxCollider2D>().size = new Vector2(10f, 1f);
				GetComponent<BoxCollider2D>().offset = new Vector2(0f, 0.5f);
			}
	
			SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
			// The end state is applied at once, with no transition, waits or sounds.
			sprite.size = newSize;
			if (ignorePosition == false)
			{
				target.transform.position = newPos;
			}

			GameProgress.Instance.ActivatePressurePlate(this, false);
		}
	}
}
