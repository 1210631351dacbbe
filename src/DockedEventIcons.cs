/*
 * Keeps a dock of event icons on a left and a right side, driven by Messenger broadcasts that add,
 * remove, show and hide icons. Each icon script spawns its own visual, whose button is wired to
 * the script's click handler, and the script-to-object dictionary is the shared state. UpdateIcons
 * runs on event parsing, event finish, user data merge, each add and each request: it destroys
 * icons whose script reports IsToRemove, sets every remaining one active from IsVisible, and
 * orders siblings by Priority. Awake and each enable broadcast a request so icon owners announce
 * their icons again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DockedEventIcons : MonoBehaviour
{
	[Header("Docked icon sides")]
	[Space]
	[Required]
	public Transform IconsLeft;

	[Required]
	public Transform IconsRight;

	/// <summary>
	/// One entry per icon script, mapping it to the object it spawned.
	/// </summary>
	private Dictionary<InjectableIconBase, GameObject> _eventIcons = new Dictionary<InjectableIconBase, GameObject>();

	protected void Awake()
	{
		// These listeners stay from Awake to OnDestroy, so they also fire while the component is
		// disabled.
		Messenger.AddListener<InjectableIconBase, DockedIconsSide>("MessengerEvents.DockedEventIconsAddDockedEventIcon_InjectableIcon_DockedIconsSide", OnDockedEventIconAdded);
		Messenger.AddListener<InjectableIconBase>("MessengerEvents.DockedEventIconsRemoveDockedEventIcon_InjectableIconBase", RemoveDockedEventIcon);
		Messenger.AddListener<InjectableIconBase>("MessengerEvents.DockedEventIconsShowDockedEventIcon_InjectableIconBase", ShowDockedEventIcon);
		Messenger.AddListener<InjectableIconBase>("MessengerEvents.DockedEventIconsHideDockedEventIcon_InjectableIconBase", HideDockedEventIcon);
		Messenger.AddListener<List<InjectableIconBase>>("MessengerEvents.DockedEventIconsHideAllDockedEventIcons_ListInjectableIconBase", HideAllDockedEventIcons);
		Messenger.AddListener("MessengerEvents.DockedEventIconsUpdateDockedEventIcons", UpdateIcons);
		// A missing side falls back to this object's transform so spawned icons still get a
		// parent.
		if (IconsLeft == null)
		{
			IconsLeft = base.transform;
			Debug.LogError("IconsLeft == null. Please assign field in inspector for gameobject " + base.name);
		}
		if (IconsRight == null)
		{
			IconsRight = base.transform;
			Debug.LogError("IconsRight == null. Please assign field in inspector for gameobject " + base.name);
		}
		// Sent after the add listener is registered, so owners replying at once are heard.
		Messenger.Broadcast("MessengerEvents.DockedEventIconsOnRequestForDockedEventIcons");
	}

	protected void OnDestroy()
	{
		Messenger.RemoveListener<InjectableIconBase, DockedIconsSide>("MessengerEvents.DockedEventIconsAddDockedEventIcon_InjectableIcon_DockedIconsSide", OnDockedEventIconAdded);
		Messenger.RemoveListener<InjectableIconBase>("MessengerEvents.DockedEventIconsRemoveDockedEventIcon_InjectableIconBase", RemoveDockedEventIcon);
		Messenger.RemoveListener<InjectableIconBase>("MessengerEvents.DockedEventIconsShowDockedEventIcon_InjectableIconBase", ShowDockedEventIcon);
		Messenger.RemoveListener<InjectableIconBase>("MessengerEvents.DockedEventIconsHideDockedEventIcon_InjectableIconBase", HideDockedEventIcon);
		Messenger.RemoveListener<List<InjectableIconBase>>("MessengerEvents.DockedEventIconsHideAllDockedEventIcons_ListInjectableIconBase", HideAllDockedEventIcons);
		Messenger.RemoveListener("MessengerEvents.DockedEventIconsUpdateDockedEventIcons", UpdateIcons);
	}

	protected void OnEnable()
	{
		// Unlike the Awake listeners, these three only run while the component is enabled.
		Messenger.AddListener("EventsParsed", UpdateIcons);
		Messenger.AddListener<LimitedTimeEventAssistant.EventBase>("LimitedTimeEventAssistant.OnBaseLimitedTimeEventFinished", SetEventButtonsForEvent);
		Messenger.AddListener("UserData.MergeCompletedMessage", UpdateIcons);
		SetEventButtonsWhenMapRegionsAssistantReady();
	}

	protected void OnDisable()
	{
		Messenger.RemoveListener("EventsParsed", UpdateIcons);
		Messenger.RemoveListener<LimitedTimeEventAssistant.EventBase>("LimitedTimeEventAssistant.OnBaseLimitedTimeEventFinished", SetEventButtonsForEvent);
		Messenger.RemoveListener("UserData.MergeCompletedMessage", UpdateIcons);
	}

	private void ShowDockedEventIcon(InjectableIconBase injectableIcon)
	{
		GameObject iconGameObject = GetIconGameObject(injectableIcon);
		if (iconGameObject)
		{
			iconGameObject.SetActive(true);
		}
	}

	private void HideDockedEventIcon(InjectableIconBase injectableIcon)
	{
		GameObject iconGameObject = GetIconGameObject(injectableIcon);
		if (iconGameObject)
		{
			iconGameObject.SetActive(false);
		}
	}

	private void HideAllDockedEventIcons(List<InjectableIconBase> exceptions)
	{
		foreach (KeyValuePair<InjectableIconBase, GameObject> eventIcon in _eventIcons)
		{
			// A null list hides every icon; icons in the list keep whatever state they had.
			if (exceptions == null || !exceptions.Contains(eventIcon.Key))
			{
				eventIcon.Value.SetActive(false);
			}
		}
	}

	private GameObject GetIconGameObject(InjectableIconBase injectableIcon)
	{
		if (_eventIcons.ContainsKey(injectableIcon))
		{
			return _eventIcons[injectableIcon];
		}
		return null;
	}

	private void RemoveDockedEventIcon(InjectableIconBase injectableIcon)
	{
		// Only the dictionary entry goes; the spawned object stays in the hierarchy and this dock
		// no longer shows, hides, sorts or destroys it.
		if (_eventIcons.ContainsKey(injectableIcon))
		{
			_eventIcons.Remove(injectableIcon);
		}
	}

	private void OnDockedEventIconAdded(InjectableIconBase injectableIcon, DockedIconsSide iconsSide)
	{
		if (!_eventIcons.ContainsKey(injectableIcon))
		{
			Transform parent = null;
			// A side other than Left or Right leaves the parent null, which is what SpawnVisual
			// then receives.
			switch (iconsSide)
			{
			case DockedIconsSide.Left:
				parent = IconsLeft;
				break;
			case DockedIconsSide.Right:
				parent = IconsRight;
				break;
			}
			GameObject icon = SpawnIconPrefab(injectableIcon, parent);
			// On a failed spawn nothing is stored and UpdateIcons is skipped.
			if (icon == null)
			{
				Debug.LogError("Can't spawn event icon");
				return;
			}
			_eventIcons[injectableIcon] = icon;
		}
		else
		{
			// A duplicate add spawns nothing but still falls through to UpdateIcons.
			Debug.Log("[DockedEventIcons] Trying to add same icon to the dock");
		}
		UpdateIcons();
	}

	private GameObject SpawnIconPrefab(InjectableIconBase injectableIcon, Transform root)
	{
		if (injectableIcon == null)
		{
			Debug.LogError("iconScript == null");
			return null;
		}
		GameObject icon = injectableIcon.SpawnVisual(root);
		InitButtonClickEvent(icon, injectableIcon.OnButtonClick);
		return icon;
	}

	private void InitButtonClickEvent(GameObject buttonIcon, Action onClick)
	{
		// The search includes inactive children, so a button under a hidden child is wired too.
		Button button = buttonIcon.GetComponentInChildren<Button>(true);
		if (button && onClick != null)
		{
			// The button is enabled and the handler added alongside any listeners it already has.
			button.enabled = true;
			UnityAction call = delegate
			{
				onClick();
			};
			button.onClick.AddListener(call);
		}
	}

	private void SetEventButtonsForEvent(LimitedTimeEventAssistant.EventBase finishedEvent)
	{
		UpdateIcons();
	}

	private void SetEventButtonsWhenMapRegionsAssistantReady()
	{
		Messenger.Broadcast("MessengerEvents.DockedEventIconsOnRequestForDockedEventIcons");
		UpdateIcons();
	}

	private void UpdateIcons()
	{
		// Expired icons are removed first so visibility and sorting only touch those that remain.
		RemoveExpiredEventIcons();
		UpdateButtonVisibility();
		Sort();
	}

	private void Sort()
	{
		int siblingIndex = 0;
		// One counter spans both sides: icons with Priority 3, 1 and 2 get sibling indices 2, 0
		// and 1 in their parents.
		foreach (KeyValuePair<InjectableIconBase, GameObject> item in _eventIcons.OrderBy((KeyValuePair<InjectableIconBase, GameObject> eventIcon) => eventIcon.Key.Priority))
		{
			// Unity's equality also treats a destroyed object as null, so such entries are skipped
			// and take no index.
			if (!(item.Value == null))
			{
				item.Value.transform.SetSiblingIndex(siblingIndex);
				siblingIndex++;
			}
		}
	}

	private void RemoveExpiredEventIcons()
	{
		// Collected into a list first because the dictionary cannot be changed while it is being
		// enumerated.
		List<KeyValuePair<InjectableIconBase, GameObject>> list = _eventIcons.Where((KeyValuePair<InjectableIconBase, GameObject> icons) => icons.Key.IsToRemove()).ToList();
		foreach (KeyValuePair<InjectableIconBase, GameObject> item in list)
		{
			_eventIcons.Remove(item.Key);
			UnityEngine.Object.Destroy(item.Value);
		}
	}

	private void UpdateButtonVisibility()
	{
		foreach (KeyValuePair<InjectableIconBase, GameObject> eventIcon in _eventIcons)
		{
			bool active = eventIcon.Key.IsVisible();
			eventIcon.Value.SetActive(active);
		}
	}
}
