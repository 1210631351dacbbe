using UnityEngine;
using UnityEngine.UI;

//This is just a faux button.  It acts much like a button would.
//It sends its ID number to our ClaudeListInsert Script.
public class BarDivider : MonoBehaviour {

	/// <summary>
	/// Stays -1 until SetDividerID runs, so an earlier click reports -1.
	/// </summary>
	[UnityEngine.HideInInspector]
	public int MyID=-1;
	public Image childImageIcon;
	public Sprite  checkMarkIcon;

	//Just click.  This will let our parent ClaudeListInsert Script know which divider was clicked.
	public void OnDividerClicked()
	{
		// Searches this object and its parents. With no ClaudeListInsert found, the click is
		// ignored.
		ClaudeListInsert cl =  GetComponentInParent<ClaudeListInsert>();
		if (cl!=null)
			cl.OnDividerClicked(MyID);
	} 
	//This method is used by ClaudeListInsert to assign an ID number to this fake button (divider)
	public void SetDividerID(int id)
	{
		MyID=id;
	}

	public void SetToCheckMark()
	{
		// The current sprite is kept if either reference is unset.
		if (childImageIcon!=null && checkMarkIcon!=null)
			childImageIcon.sprite = checkMarkIcon;
	}
}
