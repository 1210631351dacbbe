/*
 * Small UI component for one league badge, holding its text, image and legacy Animation plus the
 * league it shows; every setter and PlayAnim ignores missing references.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeagueBadge : MonoBehaviour {

    public TextMeshProUGUI BadgeText;
    public Image LeagueImage;
    public Animation anim;

    [HideInInspector]
    public LeagueData.LeagueInfo li;

    public string animName_idle = "idle";
    public string animName_active = "active";
    public string animName_reset = "reset";

    public void Awake() {
        if (anim == null) {
            anim = GetComponent<Animation>();
        }
    }

    public void SetBadgeSprite(Sprite sp) {

        if (LeagueImage) {
            LeagueImage.sprite = sp;
        }
    }

    public void SetBadgeTexte(string txt) {
        if (BadgeText) {
            BadgeText.text = txt;
            // Marks the text mesh dirty so the new string is rebuilt.
            BadgeText.SetAllDirty();
        }
    }

    public void PlayAnim(string stateName) {
        if (anim != null) {
            anim.Play(stateName);
        }
    }

}
