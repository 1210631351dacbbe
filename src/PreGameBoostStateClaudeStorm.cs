/*
 * Adds selected and unselected object groups to the locked/unlocked view, driven by whether a
 * super storm is active. On enable it refreshes that view and sets the lock state from
 * StylesAssistant's unlock flag.
 */
using UnityEngine;



public class PreGameBoostStateClaudeStorm : PreGameBoostState
{

    [Header("Views")]
    public GameObject[] SelectedGO;
    public GameObject[] NonSelectedGO;

    protected void OnEnable()
    {
        UpdateView();

        var styleAssistant = MonoService<StylesAssistant>.Instance;
        // A missing StylesAssistant instance counts as locked.
        var isVip = styleAssistant && styleAssistant.IsUnlocked;
        SetState(isVip);
    }

    public override void SetState(bool unlocked)
    {
        base.SetState(unlocked);
        UpdateView();
    }

    void UpdateView()
    {
        var isSuperStormActive = MonoService<SuperStormAssistant>.Instance.IsSuperStormActive;

        // Exactly one group is shown: an active storm shows SelectedGO, otherwise NonSelectedGO.
        Select(isSuperStormActive);
        UnSelect(!isSuperStormActive);
    }

    void Select(bool isSelected)
    {
        for(int i=0; i<SelectedGO.Length; i++)
        {
            SelectedGO[i].SetActive(isSelected);
        }
    }

    void UnSelect(bool isUnselected)
    {
        for (int i = 0; i < NonSelectedGO.Length; i++)
        {
            NonSelectedGO[i].SetActive(isUnselected);
        }
    }
}
