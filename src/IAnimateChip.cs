/// <summary>
/// A piece logic that names the animation clips of its piece.
/// </summary>
public interface IAnimateChip
{
    string[] GetClipNames();
}
