/// <summary>
/// Why the send-lives dialog was opened; the map passes it, as an int, in the dialog's input.
/// </summary>
public enum SendLivesDialogSourceType
{
    OnLogin
}
