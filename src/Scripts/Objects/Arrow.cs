using UnityEngine;

public class Arrow : MonoBehaviour {

	//The arrow is moving throughout the level
	public bool isMoving;
	//The movement speed
	public float speed;
	//The hit effect object
	public GameObject hitEffect;
	//How long the effect lasts before disappearing
	public float hitEffectLife;
	//The position of the effect relative to the arrow's pivot
	public Vector3 hitEffectOffset;
	//Whether the bullet has hit something
	public bool hit;

	//The dir in which the player is dying
	public Player.DeathDirection deathDirection = Player.DeathDirection.Down;

	//When the bullet collider hits another collider
	void OnTriggerEnter2D(Collider2D collision) {
		//If the bullet hasn't hit anything else
		if (!hit) {
			// Set first, so any later trigger call for this arrow is ignored, even one that
			// arrives before the collider is off.
			hit = true;
			//Stop moving
			isMoving = false;
			//Disable the collider
			GetComponent<Collider2D> ().enabled = false;
			//Hide the bullet
			gameObject.GetComponent<SpriteRenderer> ().enabled = false;
			//Show the hit effect
			GameObject effectObj = Instantiate (hitEffect, transform.TransformPoint (hitEffectOffset), Quaternion.identity);
			//Destroy the effect after its life time is over
			Destroy (effectObj, hitEffectLife);
			//Play sound
			GetComponent<AudioSource> ().Play ();

			//If the collider is the player
			if (collision.gameObject.CompareTag ("Player")) {
				//Kill the player
				collision.gameObject.GetComponent<Player>().Die(deathDirection);
			}
			//If it's an enemy
			else if (collision.gameObject.CompareTag ("Enemy")) {
				//Damage the enemy
				collision.gameObject.GetComponent<Damager> ().Die ();
			}
		}
	}

	//Fixed update for movement
	void FixedUpdate()
	{
		// Speed is in units per second along the parent's negative x axis, applied once per fixed
		// timestep.
		if(isMoving)
		{
			//Move the arrow to the left
			transform.Translate(new Vector3(-speed * Time.fixedDeltaTime, 0, 0), transform.parent);
		}
	}
}
