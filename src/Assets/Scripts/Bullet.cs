/*
 * Projectile that destroys itself after timeToLive seconds unless it enters a trigger first. On a
 * hit it kills an Enemy-tagged object or breaks a Destructible. It then hides itself, plays its
 * sound and spawns a short-lived impact effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
	public float timeToLive = 10f;
	public float impactLife = 0.25f;
	public GameObject impactPrefab;
	public Player player;

	protected AudioSource audioSrc;

	private void Start()
	{
		StartCoroutine(AutoDestroy());
		audioSrc = GetComponent<AudioSource>();
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.tag.Equals("Enemy"))
		{
			collision.GetComponent<Damager>().Die();
		}
		else if (collision.tag.Equals("Destructible"))
		{
			collision.GetComponent<Destructible>().Break();
		}
		// Stops the lifetime coroutine so it cannot destroy the bullet before the hit sound ends;
		// the bullet stays alive for the clip length plus 0.1 s.
		StopAllCoroutines();
		GetComponent<Renderer>().enabled = false;
		GetComponent<Collider2D>().enabled = false;
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		Destroy(gameObject, audioSrc.clip.length + 0.1f);
		audioSrc.Play();

		GameObject impact = Instantiate(impactPrefab, transform);
		Destroy(impact, impactLife);
	}

	protected IEnumerator AutoDestroy()
	{
		yield return new WaitForSeconds(timeToLive);
		Destroy(gameObject);
	}
}
