/*
 * Switches between a scrolling rank list and a promotion view by toggling their parent objects;
 * Start finds an Animator under the promotion parent if none is assigned, then shows rank mode.
 */
using UnityEngine;
using Animation = UnityEngine.Animation;

public class LeagueUI : MonoBehaviour {

    public Animator promotionAnimtor;
    public GameObject ObjectPromotionParent;
    public GameObject ObjectScrollAreaParent;

    public string PromoteAnimStateName = "StartPromotion";

    private bool ModeRanks = true;

    // Use this for initialization
    void Start () {
        if (promotionAnimtor == null && ObjectPromotionParent != null) {
            promotionAnimtor = ObjectPromotionParent.GetComponentInChildren<Animator>();
        }
        Setup(true);

    }

    public void Setup(bool rankMode=true) {
        ModeRanks = rankMode;
        ObjectScrollAreaParent.SetActive(ModeRanks);
        ObjectPromotionParent.SetActive(!ModeRanks);
    }

}
