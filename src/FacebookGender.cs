/// <summary>
/// Gender values with lowercase names, where unknown is 0 and so the default.
/// </summary>
public enum FacebookGender
{
	unknown,
	male,
	female
}
