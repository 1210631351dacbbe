/*
 * Shows "+value" on the assigned TextMeshPro label; without a label the value isn't stored.
 * KillObject destroys the whole object.
 */
using SyleRex.TG;
using TMPro;
using UnityEngine;

public class BadgeTournCallOut: MonoBehaviour {
	public TextMeshPro numberText;
	private int numberValue;

	public void SetNumberValue(int val) {
		if (numberText != null) {
			this.numberValue = val;
			numberText.text = "+" + val.ToString();
			numberText.SetAllDirty();
		}
	}

	public void KillObject() {
		Destroy(this.gameObject);
	}
}
