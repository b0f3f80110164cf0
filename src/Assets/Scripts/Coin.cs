/*
 * A coin pickup: collecting hands it to the player, while loading it as collected counts it
 * through GameProgress without saving. Save writes the id, then the flag.
 */
using UnityEngine;

public class Coin : Collectible
{
	public int coinId = -1;

	private void Start()
	{
		GameProgress.Instance.RegisterCoin(this);
	}

	public override void DoCollect(Player player, bool save)
	{
		base.DoCollect(player, save);
		player.CollectCoin(this, save);
	}

	protected override void Count(bool save)
	{
		GameProgress.Instance.CollectCoin(this, save);
	}

	public void Save(System.IO.BinaryWriter writer)
	{
		writer.Write(coinId);
		writer.Write(collected);
	}
}
