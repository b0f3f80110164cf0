/*
 * A bullet refill that registers with its level on Start; Respawn undoes a collection by
 * re-enabling its collider and clearing the animation flag.
 */
using UnityEngine;

public class Bullets : Collectible
{
	public LevelScreen myLevel;

	private void Start()
	{
		myLevel.RegisterBulletsCollectible(this);
	}

	public override void DoCollect(Player player, bool save)
	{
		base.DoCollect(player, save);
		player.CollectBullets(this);
	}

	public void Respawn()
	{
		if (collected)
		{
			collected = false;
			GetComponent<Animator>().SetBool("Collected", false);
			GetComponent<Collider2D>().enabled = true;
		}
	}
}
