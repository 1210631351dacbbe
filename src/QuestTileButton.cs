/*
 * Button relay that looks up its QuestTile among its parents on the first click if none is
 * assigned, then forwards Claim or Go to it.
 */
using UnityEngine;

public class QuestTileButton : MonoBehaviour
{
	public QuestTile QuestTile;

	private void Awake()
	{
	}

	public void OnClaimButtonClick()
	{
		if (QuestTile == null)
		{
			QuestTile = base.gameObject.GetComponentInParent<QuestTile>();
		}
		if (QuestTile)
		{
			QuestTile.OnClaim();
		}
	}

	public void OnGoButton()
	{
		if (QuestTile == null)
		{
			QuestTile = base.gameObject.GetComponentInParent<QuestTile>();
		}
		if (QuestTile)
		{
			QuestTile.OnGo();
		}
	}
}
