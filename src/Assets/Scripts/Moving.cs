using System;
using UnityEngine;

/// <summary>
/// Moves the object back and forth between beginPos and endPos, taking pathTime seconds per leg,
/// can carry a player standing on it, and animates an optional rail sprite.
/// </summary>
public class Moving : Respawnable
{
	public Vector3 beginPos;
	public Vector3 endPos;

	public bool startTowardsEnd = false;
	public bool respawn = true;
	/// <summary>
	/// Seconds per leg; the position is computed as currentTime / pathTime, so it must be non-zero.
	/// </summary>
	public float pathTime;
	public float startTime = 0f;

	public bool movePlayer = false;
	public bool flip = false;

	public SpriteRenderer railRenderer;
	public Sprite[] railSprites;

	protected bool moveTowardsEnd;
	/// <summary>
	/// Stays within 0..pathTime; moveTowardsEnd decides whether it grows or shrinks.
	/// </summary>
	protected float currentTime;
	protected bool playerAttached = false;
	protected Player player;
	protected int railFrame;
	protected bool railFollowX;
	protected Vector2 previousPos;
	protected float originalScaleX;

	protected override void Start ()
	{
		if (flip)
		{
			// Saved only when flip is set, so Respawn can undo any flips made while moving.
			originalScaleX = transform.localScale.x;
		}
		// Offsets the paths by the parent position
		beginPos += transform.parent.position;
		// Both endpoints are given relative to the parent, so the object needs a parent.
		endPos += transform.parent.position;
		
		if (railRenderer != null)
		{
			// The rail animates along its longer axis.
			railFollowX = (railRenderer.size.x > railRenderer.size.y);
		}
		
		base.Start();
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		OnCollisionStay2D(collision);
	}

	private void OnCollisionStay2D(Collision2D collision)
	{
		if (movePlayer && playerAttached == false)
		{
			// The player is parented to this object only while grounded on its collider, so they
			// ride along with it.
			if (collision.gameObject.CompareTag("Player") && collision.gameObject.GetComponent<PlayerControl>().CheckGroundedOn(GetComponent<Collider2D>()) == true)
			{
				collision.transform.SetParent(transform, true);
				playerAttached = true;
				player = collision.gameObject.GetComponent<Player>();
			}
		}
	}

	private void OnCollisionExit2D(Collision2D collision)
	{
		if (movePlayer)
		{
			if (playerAttached == true)
			{
				if (collision.gameObject.CompareTag("Player") == true)
				{
					collision.transform.SetParent(null, true);
					playerAttached = false;
				}
			}
		}
	}

	protected override void Update()
	{
		base.Update();

		// Detaches a dying player so they are not carried further.
		if (playerAttached == true && player.isDying == true)
		{
			player.transform.SetParent(null, true);
			playerAttached = false;
		}
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if (isMoving == true)
		{
			// Move the Object.	
			currentTime += Time.fixedDeltaTime * (moveTowardsEnd ? 1 : -1);
			// At either end the direction reverses and time is clamped back into range.
			if (currentTime <= 0 || currentTime >= pathTime)
			{
				moveTowardsEnd = !moveTowardsEnd;
				
				// Clamp at beginning or end
				currentTime = Mathf.Clamp(currentTime, 0, pathTime);
				
				// Switch scale
				if (flip)
				{
					transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
				}
			}

			// Move rail
			previousPos = Integerize(transform.position);

			// Move object
			transform.Translate(Integerize((beginPos + (endPos - beginPos) * (currentTime / pathTime))) - transform.position);

			// Do rail after
			if (railRenderer != null)
			{
				if (railFollowX == true)
				{
					// The frame shifts against the whole-unit movement. Adding Length*10 keeps the
					// value non-negative before %. For example, with 4 sprites at frame 0, moving
					// +1 gives (0 - 1 + 40) % 4 = 3.
					railFrame = (railFrame - (int)((Vector2)Integerize(transform.position) - previousPos).x + (railSprites.Length * 10)) % railSprites.Length;
				}
				else
				{
					railFrame = (railFrame - (int)((Vector2)Integerize(transform.position) - previousPos).y + (railSprites.Length * 10)) % railSprites.Length;
				}
				railRenderer.sprite = railSprites[railFrame];
			}
		}
	}

	public override void Respawn(bool forceRespawn = false)
	{
		base.Respawn(forceRespawn);
		if (respawn || forceRespawn)
		{
			moveTowardsEnd = startTowardsEnd;
			currentTime = startTime;
			// Snaps straight to the point for startTime instead of sliding there.
			transform.Translate(Integerize((beginPos + (endPos - beginPos) * (currentTime / pathTime))) - transform.position);
			if (flip)
			{
				transform.localScale = new Vector3(originalScaleX, transform.localScale.y, transform.localScale.z);
			}
		}
	}

	/// <summary>
	/// Floors x and y so positions land on whole units; z is kept as is.
	/// </summary>
	protected Vector3 Integerize(Vector3 pos)
	{
		pos.x = Mathf.Floor(pos.x);
		pos.y = Mathf.Floor(pos.y);
		return pos;
	}
}
