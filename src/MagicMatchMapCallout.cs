/*
 * Writes a point count as "+N" into an optional label; 7 shows "+7".
 */
using UnityEngine;
using TMPro;

public class MagicMatchMapCallout : MonoBehaviour
{
	[SerializeField] private TMP_Text CalloutText;
	
	public void SetCallout( int points )
	{
		if( CalloutText )
		{
			CalloutText.text = "+" + points.ToString();
		}
	}
}
