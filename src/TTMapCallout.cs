/*
 * Shows an earned amount as "+N" text, and does nothing when no text component is set.
 */
using UnityEngine;
using TMPro;

public class TTMapCallout : MonoBehaviour {

	[SerializeField]
	public TMP_Text CalloutText;

	public void SetCallout(int points){
		if (CalloutText) {
			CalloutText.text = "+" + points.ToString ();
		}
	}
}
