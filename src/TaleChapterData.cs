/*
 * Describes one tale chapter: its sequences with task sprites and scroll costs, its prefab and
 * shared tale data references, and the identifier of the chapter that follows. Enabled state and
 * task cost are queried from the TalesManager service. ChapterEnumerable copies a chapter
 * collection into an array. ChapterEnumerator walks that array in story order, starting from the
 * chapter no other chapter links to and following NextChapterIdentifier until a link matches
 * nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;

public class TaleChapterData : ScriptableObject {
	[Serializable]
	public class SequenceData {
		public int SequenceGroup;
		public int SequenceSelector;
		public AssetByGuidBundleReference BundledTexture;

		/// <summary>
		/// Read-only property from sprite loaded from `BundledTexture` GUID
		/// </summary>
		public Sprite TaskButtonSprite { get; private set; }

		[HideInInspector]
		public bool HideInInspector;
		public int ScrollCost = 2;

		public string TaskDescription = string.Empty;
		
		/// <summary>
		/// Two sequences count as equal when their SequenceSelector values match; all other fields
		/// are ignored.
		/// </summary>
		public static bool Equals(SequenceData first, SequenceData second) {
			return first.SequenceSelector == second.SequenceSelector;
		}

		public void LoadSprite() {
			// Returns early while a sprite exists, so ClearSprite must be called before a reload
			// can happen.
			if (TaskButtonSprite) return;

			var btnTex2d = ContentAssistant.main.LoadResource<Texture2D>(BundledTexture, null);
			// The sprite covers the whole texture with its pivot at the bottom-left; if the
			// texture fails to load, TaskButtonSprite stays unset.
			if (btnTex2d)
				this.TaskButtonSprite = Sprite.Create(btnTex2d, new Rect(0, 0, btnTex2d.width, btnTex2d.height), new Vector2(0.0f, 0.0f));
		}

		public void ClearSprite() {
			TaskButtonSprite = null;
		}
	}

    [PropertyOrder(10)]
	public SequenceData[] Sequences;

	[PropertyOrder(2)]
	public string ChapterName;

	[PropertyOrder(1)]
	public int ChapterOctopusIdentifier;

	[PropertyOrder(5)]
	[Required]
	public AssetByGuidBundleReference BundledTalePrefab;

	[PropertyOrder(4)]
	[Required]
	public TaleCommonData TaleCommonData;

	[PropertyOrder(3)]
	public int NextChapterIdentifier = -1;

	public bool Enabled {
		get {
			return MonoService<TalesManager>.Instance.GetChapterEnabled(TaleCommonData.TaleOctopusIdentifier, ChapterOctopusIdentifier);
		}
	}

	public int GetTaskCost(int sequenceId) {
		var cost = MonoService<TalesManager>.Instance.GetTaskCost(TaleCommonData.TaleOctopusIdentifier, ChapterOctopusIdentifier, sequenceId);

		// A negative cost from the manager falls back to the ScrollCost of the first sequence with
		// that selector; if no sequence has it, the negative value is returned.
		if (cost < 0 && Sequences.Any(seq => seq.SequenceSelector == sequenceId))
			cost = Sequences.First(seq => seq.SequenceSelector == sequenceId).ScrollCost;

		return cost;
	}
	
	public class ChapterEnumerable : IEnumerable {
		private readonly TaleChapterData[] _taleData;

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		public ChapterEnumerator GetEnumerator() {
			return new ChapterEnumerator(_taleData);
		}

		public ChapterEnumerable(IEnumerable<TaleChapterData> taleData) {
			_taleData = taleData.ToArray();
		}
	}

	public class ChapterEnumerator : IEnumerator<TaleChapterData> {
		private readonly TaleChapterData[] _taleData;
		private int _currentChapterIdx = -1;

		public ChapterEnumerator(TaleChapterData[] taleData) {
			_taleData = taleData;
		}

		private int GetFirstChapterIdx() {
			var encounteredIdentifier = new List<int>();

			for (var i = 0; i < _taleData.Length; i++) {
				encounteredIdentifier.Add(_taleData[i].NextChapterIdentifier);
			}

			for (var i = 0; i < _taleData.Length; i++) {
				// Returns the first chapter whose identifier is no chapter's
				// NextChapterIdentifier. For example, with A linking to B and B linking to -1, it
				// returns A's index.
				if (!encounteredIdentifier.Contains(_taleData[i].ChapterOctopusIdentifier))
					return i;
			}

			Log.Error("Unable to find first scene in chapter: " + _taleData[0].ChapterName);

			return 0;
		}

		/// <summary>
		/// Returns -1 when no chapter carries the linked identifier, as with the default -1;
		/// MoveNext then reports the end.
		/// </summary>
		private int GetNextChapterIdx(int idx) {
			var nextId = _taleData[idx].NextChapterIdentifier;

			for (var i = 0; i < _taleData.Length; i++) {
				if (_taleData[i].ChapterOctopusIdentifier == nextId)
					return i;
			}

			return -1;
		}

		public TaleChapterData Current {
			get {
				return _taleData[_currentChapterIdx];
			}
		}

		object IEnumerator.Current {
			get {
				return Current;
			}
		}

		public bool MoveNext() {
			// The first call locates the start chapter, and each later call follows the current
			// chapter's link.
			_currentChapterIdx = _currentChapterIdx < 0 ? GetFirstChapterIdx() : GetNextChapterIdx(_currentChapterIdx);
			return _currentChapterIdx > -1;
		}

		public void Reset() {
			_currentChapterIdx = GetFirstChapterIdx();
		}

		public void Dispose() {
		}
	}
}
