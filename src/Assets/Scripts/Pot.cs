/*
 * A pot pickup registered with GameProgress; collecting or loading it counts the pot and, if
 * holdsCoin, one coin. Save writes the id, then the collected flag.
 */
using UnityEngine;

public class Pot : Collectible
{
	public int potId = -1;
	public bool holdsCoin;

	private void Start()
	{
		GameProgress.Instance.RegisterPot(this);
	}

	public override void DoCollect(Player player, bool save)
	{
		base.DoCollect(player, save);
		Count(save);
	}

	protected override void Count(bool save)
	{
		GameProgress.Instance.CollectPot(this, save);
		if (holdsCoin)
		{
			GameProgress.Instance.CollectCoin(null, save);
		}
	}

	public void Save(System.IO.BinaryWriter writer)
	{
		writer.Write(potId);
		writer.Write(collected);
	}
}
