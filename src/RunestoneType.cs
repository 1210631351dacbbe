/// <summary>
/// Runestone colours: Orange is 0 and the default, and Purple is 1.
/// </summary>
public enum RunestoneType
{
	Orange,
	Purple
}
