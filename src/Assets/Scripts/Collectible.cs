/*
 * Base for pickups: a trigger contact from the Player-tagged object collects an uncollected item
 * once, disabling its collider and playing its sound. Load reads a saved flag and, if it is set,
 * disables the item and calls Count with save false.
 */
using UnityEngine;

public abstract class Collectible : MonoBehaviour
{
	public bool collected;

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.CompareTag("Player") && collected == false)
		{
			DoCollect(collision.GetComponent<Player>(), true);
		}
	}

	public virtual void DoCollect(Player player, bool save)
	{
		collected = true;
		GetComponent<Animator>().SetBool("Collected", true);
		GetComponent<Collider2D>().enabled = false;
		GetComponent<AudioSource>().Play();
	}

	protected virtual void Count(bool save)
	{
	}

	public void Load(System.IO.BinaryReader reader)
	{
		collected = reader.ReadBoolean();
		if (collected)
		{
			GetComponent<Animator>().SetBool("CollectedOnLoad", true);
			GetComponent<Collider2D>().enabled = false;
			Count(false);
		}
	}
}
