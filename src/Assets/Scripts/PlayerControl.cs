/*
 * Moves the player each frame from the Horizontal axis, jumps only while a ground collider is
 * remembered, and fires a bullet copy when Fire1 is pressed and GameProgress has bullets left.
 * Ground is set when a contact starts whose top meets the player's bottom within one unit, and is
 * cleared when that same collider parts. Input is ignored while the player is dying or the map is
 * shown.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
	public bool facingRight = true;
	public bool walking;
	public float moveSpeed = 60f;
	public float jumpSpeed = 150f;
	public GameObject bulletPrefab;
	public Vector3 bulletOffset = new Vector3(8f, 0f, 0f);
	public float bulletSpeed = 200f;
	public AudioClip landSound;

	protected Player player;
	protected Rigidbody2D body;
	protected Animator anim;
	protected Collider2D ground;

	private void Awake()
	{
		player = GetComponent<Player>();
		body = GetComponent<Rigidbody2D>();
		anim = GetComponent<Animator>();
	}

	private void Update()
	{
		if (player.isDying || GUIManager.guiShown)
		{
			return;
		}

		float move = Input.GetAxis("Horizontal");
		body.velocity = new Vector2(move * moveSpeed, body.velocity.y);
		anim.SetFloat("Speed", Mathf.Abs(move));
		if ((move > 0 && !facingRight) || (move < 0 && facingRight))
		{
			facingRight = !facingRight;
			// The negative x scale mirrors bulletOffset through TransformPoint, so bullets spawn
			// on the side the player faces.
			transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		}

		if (Input.GetButtonDown("Jump") && ground != null)
		{
			body.velocity = new Vector2(body.velocity.x, jumpSpeed);
		}

		if (Input.GetButtonDown("Fire1") && GameProgress.Instance.Bullets > 0)
		{
			GameObject bullet = Instantiate(bulletPrefab, transform.TransformPoint(bulletOffset), Quaternion.identity);
			bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(facingRight ? bulletSpeed : -bulletSpeed, 0f);
			bullet.GetComponent<Bullet>().player = player;
			GameProgress.Instance.Bullets--;
		}
	}

	public void Land()
	{
		GetComponent<AudioSource>().PlayOneShot(landSound);
	}

	public bool CheckGroundedOn(Collider2D other)
	{
		Bounds mine = GetComponent<Collider2D>().bounds;
		Bounds theirs = other.bounds;
		// Example: a player bottom at -72 on a floor top at -72 gives 0 < 1 with overlapping x
		// spans, so it counts as ground; a wall met from the side fails the height test.
		return Mathf.Abs(mine.min.y - theirs.max.y) < 1f && mine.max.x > theirs.min.x && mine.min.x < theirs.max.x;
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (CheckGroundedOn(collision.collider))
		{
			ground = collision.collider;
			anim.SetBool("Grounded", true);
		}
	}

	private void OnCollisionExit2D(Collision2D collision)
	{
		if (collision.collider == ground)
		{
			ground = null;
			anim.SetBool("Grounded", false);
		}
	}
}
