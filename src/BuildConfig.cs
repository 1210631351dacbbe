/// <summary>
/// Holds no data or behaviour beyond a public parameterless constructor.
/// </summary>
public class BuildConfig
{
    public BuildConfig() { }
}
