/*
 * Runs the player's death and respawn cycle and routes pickups to the GameProgress singleton. Die
 * disables the collider, plays the death animation and sound, draws the sprite at sorting order 7
 * and knocks the body with an impulse. Once the renderer is no longer visible, plus 0.2 s, Respawn
 * returns it to respawnPoint. Coin and ammo pickups move respawnPoint 10 units above the pickup.
 * Ammo also refills Bullets to bulletClip and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
	public enum DeathDirection { Up, Down, Left, Right }

	public bool isDying;
	public Vector2 dieForce = new Vector2(50, 100);
	public AudioClip deathSound;
	[HideInInspector]
	public GameProgress gameStats;
	[HideInInspector]
	public Vector3 respawnPoint;

	protected PlayerControl playerControl;
	protected int originalSortingOrder;

	private void Start()
	{
		respawnPoint = transform.position;
		playerControl = GetComponent<PlayerControl>();
		gameStats = GameProgress.Instance;
		gameStats.Bullets = gameStats.bulletClip;
		originalSortingOrder = GetComponent<SpriteRenderer>().sortingOrder;
	}

	public void Die(DeathDirection direction)
	{
		isDying = true;
		GetComponent<Collider2D>().enabled = false;
		GetComponent<Animator>().SetTrigger("Die");
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		GetComponent<SpriteRenderer>().sortingOrder = 7;
		GetComponent<AudioSource>().PlayOneShot(deathSound);

		float xDir;
		float yDir;

		// Horizontal push goes away from the hit side, so Left gives +1; hits from above or below
		// follow the facing direction instead.
		if (direction == DeathDirection.Left)
		{
			xDir = 1;
		}
		else if (direction == DeathDirection.Right)
		{
			xDir = -1;
		}
		else
		{
			xDir = (GetComponent<PlayerControl>().facingRight == true) ? 1 : -1;
		}
		
		if (direction == DeathDirection.Down)
		{
			yDir = 1f;
		}
		else if (direction == DeathDirection.Up)
		{
			// Hit from above gives a slight downward push with a stronger sideways one; with the
			// default dieForce the impulse is (±75, -10).
			yDir = -0.1f;
			xDir *= 1.5f;
		}
		else
		{
			yDir = (GetComponent<Rigidbody2D>().velocity.y > 0.1f) ? -1 : 1f;
		}

		GetComponent<Rigidbody2D>().AddForce(new Vector2(dieForce.x * xDir, dieForce.y * yDir), ForceMode2D.Impulse);
		
		StartCoroutine(CheckFinishedDying());
	}

	private IEnumerator CheckFinishedDying()
	{
		Renderer renderer = GetComponent<Renderer>();
		// Waits until no camera renders the sprite, meaning the knocked-back body has left the
		// view.
		while (renderer.isVisible == true)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.2f);
		Respawn();
	}

	public void Respawn()
	{
		isDying = false;
		transform.position = respawnPoint;
		GetComponent<SpriteRenderer>().sortingOrder = originalSortingOrder;
		GetComponent<Collider2D>().enabled = true;
		GetComponent<Animator>().SetTrigger("Respawn");
	}

	public void CollectCoin(Coin coin, bool save = true)
	{
		SetRespawnPoint(coin.transform.position + new Vector3(0f, 10f, 0f));
		gameStats.CollectCoin(coin, save);
	}

	public void CollectBullets(Bullets bullets)
	{
		gameStats.Bullets = gameStats.bulletClip;
		SetRespawnPoint(bullets.transform.position + new Vector3(0f, 10f, 0f));
		gameStats.SaveProgress();
	}

	public void CollectGem(Gem gem, bool save = true)
	{
		gameStats.CollectGem(gem, save);
	}

	public void SetRespawnPoint(Vector3 newPosition)
	{
		respawnPoint = newPosition;
	}
}
