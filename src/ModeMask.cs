/*
 * Shows its child objects only when the current level's target is listed in visibleMask, hiding
 * them with no level loaded; checked on each enable.
 */
using UnityEngine;

public class ModeMask : MonoBehaviour
{
	public FieldTarget[] visibleMask;

	private void OnEnable()
	{
		Refresh();
	}

	void Refresh()
	{
		if (LevelProfile.Main == null)
		{
			SetVisible(false);
			return;
		}

		var visible = false;

		foreach (var vm in visibleMask)
		{
			if (vm == LevelProfile.Main.target)
			{
				visible = true;
				break;
			}
		}

		SetVisible(visible);
	}

	void SetVisible(bool v)
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(v);
		}
	}
}
