/*
 * In-game target display: while enabled it is the static main instance. It shows up to four target
 * holders with "current/goal" counts and plays each target's Completed animation and sound once.
 */
using System.Collections.Generic;
using SyleRex.TG.Core;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class TargetAreaInGame : MonoBehaviour {
	public static TargetAreaInGame main = null;
    
	public List<Image> targetImages;
	public List<TextMeshProUGUI> targetTexts;
	public List<TextMeshProUGUI> targetCompletedTexts;
	public List<GameObject> targetHolders;
 	List<CollectionTargetData> targets;
	public int flyToTargetAnimCount;

	/// <summary>
	/// One flag per holder slot; OnEnable loops over exactly four slots, so each holder list needs
	/// at least four entries.
	/// </summary>
	bool[] isCompletedState = new bool[4];

	private void OnEnable(){
		main = this;
		flyToTargetAnimCount = 0;
		targets = LevelProfile.Main.GetCollectionTargets();
		for (var i = 0; i < 4; i++) {
			if (i < targets.Count) {
				targetHolders[i].SetActive(true);
				targetImages[i].sprite = TargetAreaIcons.Instance.GetIcon(targets[i].type);
			} else {
				targetHolders[i].SetActive(false);
			}
			isCompletedState[i] = false;
		}
		
		UpdateTargets();
	}
	
	private void OnDisable(){
		main = null;
	}
	
	/// <summary>
	/// Example: 7 of 10 collected shows "7/10" in both texts. The first time the count reaches 10,
	/// the Completed trigger fires and the flag blocks a repeat. While the game is loading, the
	/// flag is set without animation or sound.
	/// </summary>
	public void UpdateTargets(){
		for (int i=0; i < targets.Count; i++) {
			var currentAmount = SessionAssistant.main.GetCollectionCount(targets[i].type);
			var goalAmount = targets[i].count;
			string text = currentAmount.ToString() + "/" + goalAmount.ToString();
			targetTexts[i].text = text;
			targetCompletedTexts[i].text = text ;
			
			if (currentAmount >= goalAmount && isCompletedState[i] == false) {
				if (!CharmKing.main.isLoading()) {
					targetHolders[i].GetComponent<Animator>().SetTrigger("Completed");
					AudioAssistant.Shot("TargetMet");	
				}
				
				isCompletedState[i] = true;
			}
		}
	}
    /// <summary>
    /// Returns the icon position of the first target with this type, or Vector3.zero when the level
    /// has no such target.
    /// </summary>
    public Vector3 GetCollectionTargetPosition(CollectionType type){
        int index = -1;
        for (int i = 0; i < targets.Count; i++) {
            if (targets[i].type == type) {
                index = i;
                break;
            }
        }
        if (index != -1) {
            return targetImages[index].transform.position;
        }
        return Vector3.zero;
    }
}
