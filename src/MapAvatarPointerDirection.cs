/// <summary>
/// Pointer directions for a map avatar, with None at 0 and so the default.
/// </summary>
public enum MapAvatarPointerDirection
{
	None,
	Left,
	Right
}
