using UnityEngine;
using Xunit;

public class GameTests : World
{
	[Fact]
	public void CoinTouchedCountsAndMovesRespawn()
	{
		StartGame();
		Assert.False(Host.Find("Selection").activeSelf);
		Touch("Player", "Coin");
		Assert.Equal("1/2", Text("CoinsCounter"));
	}
}
