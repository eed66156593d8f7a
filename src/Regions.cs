/// <summary>
/// Owners of a region, as Region.regionOwner holds them: 0 neutral, 1 player, 2 enemy.
/// </summary>
public enum Regions
{
	Neutral = 0,
	Player = 1,
	Enemy = 2
}
