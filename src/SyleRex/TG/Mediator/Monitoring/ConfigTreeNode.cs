/*
 * Shows one row of a collapsible config tree: either a folder row that opens and closes its child
 * rows, or a key/value row whose value can be edited in place. Rows come from an object pool, so
 * InitializeNode or InitializeNodeEditable prepares a reused row, AddChild links the children a
 * folder shows and hides, and ResetState clears listeners and child links on return. Edits go
 * through a lazily created NodeEditBlock: OnEditStart opens it, and Save writes the parsed text
 * into the config variable found by Path and clears the root's cached value for that path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.General;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SyleRex.TG.Mediator.Monitoring
{
	public class ConfigTreeNode : PoolObject, IPointerClickHandler
	{
		[SerializeField] private LayoutGroup layout;
		[SerializeField] private DropDownIcon dropDownIcon;
		[SerializeField] private NodeEditBlock editBlockPrefab;
		[SerializeField] private Button editButton;
		[SerializeField] private Text nodeText;
		[SerializeField] private ContentSizeFitter fitter;

		public string Path { get; private set; }
		public BaseConfigRoot ConfigRoot { get; private set; }

		private float layoutWidth;
		private float layoutHeight;

		private bool isFolder;
		private bool isOpened;

		private NodeEditBlock editBlockInstance;
		private TGMonitoring.TGCompositeConfigValue compConfigValue;
		private Type cfgVariableType;

		// store for easier generation of editing block value
		private string text;
		private string value;

		private readonly List<ConfigTreeNode> childNodes = new List<ConfigTreeNode>();

		public void InitializeNode(string text, int offset = 0, bool isFolder = false)
		{
			// A reused row may still hold its last editor; hiding it and marking it dirty makes
			// the next OnEditStart refill it with this row's value.
			if (editBlockInstance != null)
			{
				editBlockInstance.gameObject.SetActive(false);
				editBlockInstance.isDirty = true;
			}
			editButton.gameObject.SetActive(true);
			this.isFolder = isFolder;
			this.text = text;
			nodeText.text = text;
			layout.padding.left = offset;
			dropDownIcon.IsVisible = isFolder;
			dropDownIcon.IsUnfold = false;
			// Only folders route the edit button to the fold toggle.
			if (isFolder)
				editButton.onClick.AddListener(() => OnPointerClick(null));
		}

		public void InitializeNodeEditable(BaseConfigRoot cfgRoot, string key, string value, string path, int offset)
		{
			// Always a non-folder row; value is stored before FormatNodeText, which joins it to
			// the key saved by InitializeNode.
			InitializeNode(key, offset);
			editButton.onClick.AddListener(OnEditStart);
			this.value = value;
			Path = path;
			FormatNodeText();
			ConfigRoot = cfgRoot;
			if (path != null)
			{
				compConfigValue = TGMonitoring.GetConfigValue(ConfigRoot, Path);
				cfgVariableType = compConfigValue.Base.Variable.GetType();
			}
		}

		public void AddChild(ConfigTreeNode child)
		{
			childNodes.Add(child);
		}

		public void OnEditStart()
		{
			var dataType = compConfigValue.Base.Variable.Type;
			// Binary and Node values get no editor, so clicking such a row does nothing.
			if (dataType != Bundles.ConfigDataType.Binary && dataType != Bundles.ConfigDataType.Node)
			{
				// The editor is created once under this row and refilled only while isDirty is
				// set.
				if (editBlockInstance == null)
					editBlockInstance = Instantiate(editBlockPrefab, transform);
				if (editBlockInstance.isDirty)
					editBlockInstance.Initialize(value, cfgVariableType, OnSaveClick, OnCancelClick);
				editButton.gameObject.SetActive(false);
				editBlockInstance.gameObject.SetActive(true);
			}
		}

		public void OnEditFinish()
		{
			editBlockInstance.gameObject.SetActive(false);
			editButton.gameObject.SetActive(true);
		}

		public void OnSaveClick()
		{
			SaveEditedValue();
			OnEditFinish();
			ConfigRoot.ClearCachedValue(Path);
		}

		public void OnCancelClick()
		{
			OnEditFinish();
		}

		private void FormatNodeText()
		{
			nodeText.text = string.Format("{0}: <color=blue>{1}</color>", text, value);
		}
		
		private void SaveEditedValue()
		{
			value = editBlockInstance.GetValue();
			FormatNodeText();
			// Only Text, Number and Boolean variables are written; other types, or a failed cast,
			// change only the row text.
			switch (compConfigValue.Base.Variable.Type)
			{
				case Bundles.ConfigDataType.Text:
					ConfigText cfgText = compConfigValue.Base.Variable as ConfigText;
					if (cfgText != null)
						cfgText.Value = value;
					break;
				case Bundles.ConfigDataType.Number:
					ConfigNumber cfgNumber = compConfigValue.Base.Variable as ConfigNumber;
					if (cfgNumber != null)
					{
						// TryParse writes 0 on failure: "2.5" gives ValueInt 0 and ValueDouble
						// 2.5, while "3" sets both to 3.
						int.TryParse(value, out cfgNumber.ValueInt);
						double.TryParse(value, out cfgNumber.ValueDouble);
					}
					break;
				case Bundles.ConfigDataType.Boolean:
					ConfigBool cfgBool = compConfigValue.Base.Variable as ConfigBool;
					if (cfgBool != null)
						bool.TryParse(value, out cfgBool.Value);
					break;
			}
		}

		private void InternalUnfold()
		{
			isOpened = true;
			dropDownIcon.IsUnfold = true;
			for (int i = 0; i < childNodes.Count; i++)
				childNodes[i].gameObject.SetActive(true);
			RebuildLayout();
		}

		private void RebuildLayout()
		{
			var rectTransform = (RectTransform) transform;
			// The parent is rebuilt now only if the size changed since the last measurement; a
			// second rebuild runs one frame later to pick up the newly shown children once they
			// have been laid out.
			if (rectTransform.sizeDelta.x != layoutWidth || rectTransform.sizeDelta.y != layoutHeight)
				LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform) transform.parent);
			layoutWidth = LayoutUtility.GetPreferredWidth(rectTransform);
			layoutHeight = LayoutUtility.GetPreferredHeight(rectTransform);

			StartCoroutine(RebuildLayoutAfterFrame());
		}

		private IEnumerator RebuildLayoutAfterFrame()
		{
			yield return null;
			LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform) transform.parent);
		}

		public void Collapse()
		{
			InternalCollapse(this, false);
		}

		private void InternalCollapse(ConfigTreeNode node, bool disableParent = true)
		{
			// The collapsed row itself stays visible; every descendant is hidden and closed, so
			// reopening any level shows only its direct children.
			if (disableParent)
				node.gameObject.SetActive(false);

			node.dropDownIcon.IsUnfold = false;
			node.isOpened = false;
			for (int i = 0; i < node.childNodes.Count; i++)
				InternalCollapse(node.childNodes[i]);
		}

		public override void ResetState()
		{
			editButton.onClick.RemoveAllListeners();
			dropDownIcon.IsUnfold = false;
			isOpened = false;
			isFolder = false;
			childNodes.Clear();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (!isFolder)
				return;
			if (isOpened)
				Collapse();
			else
				InternalUnfold();
		}
		
		/// <summary>
		/// GameObjectsPool.GetObject calls Enable, so with this empty override a stored row stays
		/// inactive when taken, until a parent's InternalUnfold shows it.
		/// </summary>
		public override void Enable()
		{
			// to remove Enable realization from parent class
		}
	}
}
