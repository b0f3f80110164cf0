/// <summary>
/// A pickup that, once collected, hands itself to the player's CollectGem.
/// </summary>
public class Gem : Collectible
{
	public override void DoCollect(Player player, bool save)
	{
		base.DoCollect(player, save);
		player.CollectGem(this, save);
	}
}
