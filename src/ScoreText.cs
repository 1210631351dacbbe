/*
 * Each time the object is enabled, shows the current session score with digit grouping, taking the
 * label from the same object when none is assigned.
 */
using TMPro;

using UnityEngine;

public class ScoreText : MonoBehaviour
{
    public TextMeshProUGUI scoreText;

    private void OnEnable()
    {
        if(scoreText == null){
            scoreText = gameObject.GetComponent<TextMeshProUGUI>();
        }

        if (scoreText != null)
        {
            int score = SessionAssistant.main.score;
            // For example, 1234567 appears as "1,234,567" under an English culture.
            scoreText.text = score.ToString("#,##0");
            scoreText.SetAllDirty();
        }
    }
}
