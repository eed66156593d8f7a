/*
 * Names six notification placements: three along the top edge and three along the bottom, each row
 * running left, center, right.
 */
using UnityEngine;

public enum GJHNotificationAnchor
{
	TopLeft = 0,
	TopCenter,
	TopRight,
	BottomLeft,
	BottomCenter,
	BottomRight
}
