/// <summary>
/// Tale button states in order: Locked 0, Unlocked 1, Ready 2, Complete 3.
/// </summary>
public enum TaleButtonState
{
    Locked,
    Unlocked,
    Ready,
    Complete
}
