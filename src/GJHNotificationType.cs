/// <summary>
/// Separates a plain notification from one that also shows an icon.
/// </summary>
public enum GJHNotificationType
{
	Simple = 0,
	WithIcon
}
