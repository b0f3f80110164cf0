/*
 * A chest pickup registered with GameProgress; collecting or loading it counts the chest, then one
 * gem if holdsGem or else one coin. Save writes the id, then the collected flag.
 */
using UnityEngine;

public class Chest : Collectible
{
	public int chestId = -1;
	public bool holdsGem;

	private void Start()
	{
		GameProgress.Instance.RegisterChest(this);
	}

	public override void DoCollect(Player player, bool save)
	{
		base.DoCollect(player, save);
		Count(save);
	}

	protected override void Count(bool save)
	{
		GameProgress.Instance.CollectChest(this, save);
		if (holdsGem)
		{
			GameProgress.Instance.CollectGem(null, save);
		}
		else
		{
			GameProgress.Instance.CollectCoin(null, save);
		}
	}

	public void Save(System.IO.BinaryWriter writer)
	{
		writer.Write(chestId);
		writer.Write(collected);
	}
}
