using UnityEngine;
using Xunit;

public class PlayerManagerTests
{
	[Fact]
	public void PaysARegionCostItCanAffordAndNothingOfOneItCannot()
	{
		new Play("IntroMenu");
		PlayerManager pm = new GameObject("PlayerManager").AddComponent<PlayerManager>();
		Assert.True(pm.PayIfCheckCost("Forge", 1));
		Assert.Equal(new[] { 4500, 4800, 4700, 4800 }, new[] { pm.mainGold, pm.mainWood, pm.mainStone, pm.mainIron });
		pm.mainIron = 100;
		Assert.False(pm.PayIfCheckCost("Forge", 2));
		Assert.Equal(new[] { 4500, 4800, 4700, 100 }, new[] { pm.mainGold, pm.mainWood, pm.mainStone, pm.mainIron });
	}
}
