/*
 * Manages a map region's ordered list of level buttons, an optional cloud gate and its editor
 * gizmos. Refresh shows the cloud gate only while MapConfig reports the region as not completed,
 * then refreshes each button with the same force flag. GetLevelButton turns a global level number
 * into a list index by subtracting the region's first level from MapConfig, so buttons must be
 * listed in level order with no gaps. IsRegionCompleted instead compares ApiManager's current
 * level with the last button's level.
 */
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using UnityEngine;

#pragma warning disable 649

public class MapRegion : MonoBehaviour
{
    public int id = 1;
    public SpriteRenderer backgroundSpriteRenderer;
    public float leftLimit;
    public float rightLimit;
    public Vector3 centerPos;
    public List<MapLevelButton> buttons;
    public RegionMarkerList markers;
    public GameObject CloudGateChild;
    public Sprite DebugSprite;
    /// <summary>
    /// Side length of the gizmo square, and the base for its upward offset and cross-line width.
    /// </summary>
    private float visualizeButtonRad = 0.55f;

    private void OnEnable()
    {
        // Falls back to a RegionMarkerList on the same object when none is assigned.
        if (!markers)
        {
            markers = GetComponent<RegionMarkerList>();
        }

        // Forced so Refresh skips its active-in-hierarchy check and every button also gets force =
        // true.
        Refresh(true);
    }

    public void Refresh(bool force = false)
    {
        // A non-forced refresh does nothing while the region is inactive.
        if (!force && !gameObject.activeInHierarchy)
            return;

        // If we don't have a cloudgate registered--but it's there in the hierarchy, automatically load it
        if (!CloudGateChild)
        {
            // Find with a plain name searches only direct children. Once found, the object is
            // cached in CloudGateChild.
            var cloudGateObj = transform.Find("CloudGate");
            if (cloudGateObj)
            {
                CloudGateChild = cloudGateObj.gameObject;
            }
        }

        if (CloudGateChild)
        {
            CloudGateChild.SetActive(!MonoService<MapConfig>.Instance.IsRegionCompleted(id));
        }

        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].Refresh(force);
        }
    }

    public MapLevelButton GetLevelButton(int level)
    {
        // A level of zero or below returns null without logging.
        if (level <= 0)
        {
            return null;
        }

        int firstLevel = MonoService<MapConfig>.Instance.FirstRegionLevel(id);
        Debug.LogFormat("<color=blue> firstLevel " + firstLevel + " level " + level + " id: "+ id+ " < color>");
        Debug.LogFormat("<color=blue>"+ (level - firstLevel) + "<color>");
        // Example: with firstLevel 21, level 23 gives index 2, the third button. Level 20 gives
        // index -1, which logs an error and returns null.
        int index = level - firstLevel;
        if (index < 0 || buttons.Count - 1 < index)
        {
            Debug.LogError("Can't find button with index: " + index);
            return null;
        }
        return buttons[index];
    }

    void OnDrawGizmos()
    {

        Gizmos.color = Color.black;

        Gizmos.DrawCube(centerPos, Vector3.one * .3f);
        Gizmos.color = Color.red;
        Gizmos.DrawCube(centerPos, Vector3.one * .15f);
        Gizmos.color = Color.white;
        Gizmos.DrawCube(centerPos, Vector3.one * .05f);

        DrawButtonAvatarPositions();
    }

    private void DrawButtonAvatarPositions()
    {
        Gizmos.color = Color.magenta;
        for (var i = 0; i < buttons.Count; i++)
        {
            if (buttons[i] == null)
            {
                continue;
            }

            // A missing slot is filled with the button's own object, so the warning appears once
            // and drawing starts on the next gizmo pass.
            if (buttons[i].AvatarPosition == null)
            {
                Debug.LogWarning(string.Format("Unisigned avatar position. Region {0} Button {1}", id, i));
                buttons[i].AvatarPosition = buttons[i].gameObject;
                continue;
            }

            Gizmos.color = Color.magenta;
            Vector3 target = buttons[i].gameObject.transform.position + buttons[i].AvatarOffset;
            // The square is raised by half its size so it sits on top of the avatar point. The
            // cyan line spans 0.57 × radius on each side, which is 0.627 for 0.55, slightly wider
            // than the 0.55 square.
            target = buttons[i].AvatarPosition.transform.position + Vector3.up * visualizeButtonRad * 0.5f;
            Gizmos.DrawWireCube(target, new Vector3(visualizeButtonRad, visualizeButtonRad, 0));
            Gizmos.color = Color.cyan;
            Vector3 delta = Vector3.right * visualizeButtonRad * 0.57f;
            Gizmos.DrawLine(target - delta, target + delta);
        }
    }

	/// <summary>
	/// Spawns temporary sprites on the Map layer at the same targets the gizmos use, for checking
	/// positions at runtime.
	/// </summary>
	public void ShowAvatarPositionsTEST()
	{
		Color gizmoColor = Color.magenta;
		for (var i = 0; i < buttons.Count; i++)
		{
			if (buttons[i] == null)
			{
				continue;
			}

			if (buttons[i].AvatarPosition == null)
			{
				Debug.LogWarning(string.Format("Unsigned avatar position. Region {0} Button {1}", id, i));
				buttons[i].AvatarPosition = buttons[i].gameObject;
				continue;
			}

			Vector3 target = buttons[i].gameObject.transform.position + buttons[i].AvatarOffset;
			target = buttons[i].AvatarPosition.transform.position + Vector3.up * visualizeButtonRad * 0.5f;

			GameObject go = new GameObject ();
			Color color = new Color(.7f, 0, 1, .5f);
			if (go) {
				SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer> ();
				float size = visualizeButtonRad;
				go.transform.position = target;
				go.transform.localScale = new Vector3 (size, size, size);
				go.layer = LayerMask.NameToLayer ("Map");
				spriteRenderer.sortingLayerName = "Map";
				spriteRenderer.sprite = DebugSprite;
				// Each marker removes itself after 10 seconds.
				GameObject.Destroy (go, 10.0f);
			}
		}
	}

    public bool IsRegionCompleted()
    {
        if (buttons == null)
        {
            return false;
        }

        MapLevelButton lastButton = buttons.LastOrDefault();
        if (!lastButton)
        {
            return false;
        }
        // Strictly greater: with a last button at level 30, current level 31 is completed and 30
        // is not. A null or empty list returns false.
        return MonoSingleton<ApiManager>.Instance.CurrentLevel > lastButton.level;
    }
}
