/// <summary>
/// Enemy kinds of the scout report. The values are PathsShower's path-type keys: blow, tunnel and forest
/// paths are all counted as sapper paths (1).
/// </summary>
public enum ATTACK_TYPES
{
	ON_FOOT = 0,
	SAPPER = 1,
	WATER = 4,
	AMPHIBIAN = 5,
	AIR = 6
}
