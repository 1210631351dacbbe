using UnityEngine;

/// <summary>
/// Sets up the in-game booster buttons for a new board: a booster chosen on the previous board
/// does not carry over.
/// </summary>
public class SUBoosterButton : MonoBehaviour
{
    public static void Generate(Transform parent)
    {
        foreach (var button in FindObjectsOfType<BoosterButton>())
        {
            button.Deactivate(true);
        }
        BoosterButton.boosterActiveLogic = null;
        BoosterButton.boosterSelectedId = null;
    }
}
