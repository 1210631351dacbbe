/// <summary>
/// Two calls that each take a visibility flag and return nothing.
/// </summary>
public interface IMapCallout
{
    void UpdateCallout(bool visible);

    void UpdateButtonState(bool visible);
}
