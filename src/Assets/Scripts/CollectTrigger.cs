/*
 * When the player enters this trigger, it collects the linked collectible if that is not already
 * collected. With noSound set, it mutes the collectible. A Pot or Chest is then marked collected
 * directly, shown in its collected-on-load animation state and has its collider turned off.
 * GameProgress is credited a coin or gem. Other types, or noSound off, go through DoCollect.
 */
using UnityEngine;

public class CollectTrigger : MonoBehaviour
{
	public Collectible collectible;
	public bool noSound = true;

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.CompareTag("Player") && collectible != null && collectible.collected == false)
		{
			if (noSound == true)
			{
				collectible.GetComponent<AudioSource>().volume = 0f;
				// Exact type comparison, so subclasses of Pot or Chest fall through to DoCollect.
				if (collectible.GetType() == typeof(Pot))
				{
					Pot pot = (Pot)collectible;
					pot.collected = true;
					pot.gameObject.GetComponent<Animator>().SetBool("CollectedOnLoad", true);
					pot.gameObject.GetComponent<Collider2D>().enabled = false;
					if (pot.holdsCoin == true)
					{
						GameProgress.Instance.CollectCoin(null, false);
					}
	
				}
				else if (collectible.GetType() == typeof(Chest))
				{
					Chest chest = (Chest)collectible;
					chest.collected = true;
					chest.gameObject.GetComponent<Animator>().SetBool("CollectedOnLoad", true);
					chest.gameObject.GetComponent<Collider2D>().enabled = false;
					if (chest.holdsGem == true)
					{
						GameProgress.Instance.CollectGem(null, true);
					}
					else
					{
						GameProgress.Instance.CollectCoin(null, true);
					}
				}
				else
				{
					collectible.DoCollect(collision.GetComponent<Player>(), true);
				}
			}
			else
			{
				collectible.DoCollect(collision.GetComponent<Player>(), true);
			}
		}
	}
}
