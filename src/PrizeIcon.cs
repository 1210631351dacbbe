/*
 * Sets a UI Image's sprite from a sprite given directly or from a reward type looked up through
 * ContentAssistant. Each entry point calls Setup first, so MyIcon falls back to this object's
 * Image even before Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizeIcon : MonoBehaviour
{
    public Image MyIcon;

    bool setupDone;
    void Start()
    {

        this.Setup();
    }

    void Setup()
    {
        if (MyIcon == null)
        {
            MyIcon = GetComponent<Image>();
        }

    }

    public void SetRewardIconByType(RewardData rew)
    {
        if (setupDone == false)
        {
            this.Setup();
        }

        // The enum type is looked up by its string name. A missing icon leaves the current sprite
        // unchanged.
        Sprite spr = ContentAssistant.main.GetRewardIcon(rew.Type.ToString());
        if (spr != null)
        {
            this.SetRewardIcon(spr);
        }
    }

    public void SetRewardIconByType(string typ)
    {
        if (setupDone == false)
        {
            this.Setup();
        }

        Sprite spr = ContentAssistant.main.GetRewardIcon(typ);
        if (spr != null)
        {
            this.SetRewardIcon(spr);
        }
    }

    public void SetRewardIcon(Sprite sp)
    {
        if (setupDone == false)
        {
            this.Setup();
        }

        if (sp != null && MyIcon != null)
        {
            MyIcon.sprite = sp;
        }
    }
}
