/*
 * Describes one tale chapter as a ScriptableObject, with its sequences and a NextChapterIdentifier
 * that links to the following chapter. Enabled and task costs are asked of TalesManager, and a
 * sequence's own ScrollCost is used when the manager reports a negative cost. ChapterEnumerable
 * takes a snapshot of a set of chapters. ChapterEnumerator walks that snapshot in linked order: it
 * starts at the chapter no other chapter points to and follows NextChapterIdentifier until no
 * chapter matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TaleData : ScriptableObject
{
    /// <summary>
    /// Asks TalesManager on every read, so the value is never cached here.
    /// </summary>
    public bool Enabled => MonoService<TalesManager>.Instance.GetChapterEnabled(TaleOctopusIdentifier, ChapterOctopusIdentifier);

    public string TaleResourcePath;
    public SequenceData[] Sequences;
    /// <summary>
    /// With -1 the chain ends after this chapter, unless some chapter actually has -1 as its
    /// identifier.
    /// </summary>
    public int NextChapterIdentifier = -1;
    public string StoryName;
    public string ChapterName;

    public int TaleOctopusIdentifier;
    public int ChapterOctopusIdentifier;

    /// <summary>
    /// Scene name where this tale will be loaded.
    /// </summary>
    public string TaleSceneName;
    
    /// <summary>
    /// Returns the manager's cost. When that cost is negative and a sequence has this selector, the
    /// first such sequence's ScrollCost is used instead. For example, a manager result of -1 for
    /// selector 3 returns 2 when that sequence keeps the default ScrollCost. With no matching
    /// sequence, the negative value is returned as it is.
    /// </summary>
    public int GetTaskCost(int sequenceId)
    {
        var result = MonoService<TalesManager>.Instance.GetTaskCost(TaleOctopusIdentifier,
            ChapterOctopusIdentifier, sequenceId);
        
        if (result < 0 && Sequences.Any(seq => seq.SequenceSelector == sequenceId))
            result = Sequences.First(seq => seq.SequenceSelector == sequenceId).ScrollCost;
        
        return result;
    }

    [Serializable]
    public class SequenceData
    {
        public int SequenceGroup;
        public int SequenceSelector;

        public Sprite TaskButtonSprite;
        public string TaskButtonSpriteResourcePath;
        
        public bool HideInInspector;
        public int ScrollCost = 2;

        public string TaskDescription = string.Empty;

        /// <summary>
        /// Compares only SequenceSelector, and neither argument may be null.
        /// </summary>
        public static bool Equals(SequenceData first, SequenceData second)
        {
            return first.SequenceSelector == second.SequenceSelector;
        }

        /// <summary>
        /// Does nothing when a sprite is already set. Otherwise it loads a Texture2D from Resources
        /// and wraps the whole texture in a sprite with its pivot at the bottom-left corner. When
        /// the load fails, the sprite stays null.
        /// </summary>
        public void LoadSprite()
        {
            if (TaskButtonSprite)
                return;
            
            var loadedTexture = Resources.Load(TaskButtonSpriteResourcePath) as Texture2D;

            if (loadedTexture)
            {
                TaskButtonSprite = Sprite.Create(loadedTexture, new Rect(0, 0, loadedTexture.width, loadedTexture.height), new Vector2(0, 0));
            }
        }
        
        /// <summary>
        /// Only drops the reference, so a later LoadSprite will load the texture again.
        /// </summary>
        public void ClearSprite()
        {
            TaskButtonSprite = null;
        }
    }

    public class ChapterEnumerable : System.Collections.IEnumerable
    {
        private readonly TaleData[] _taleData;

        public ChapterEnumerable(System.Collections.Generic.IEnumerable<TaleData> taleData)
        {
            // Copies the input to an array, so later changes to the source do not affect
            // enumeration.
            _taleData = taleData.ToArray();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public ChapterEnumerator GetEnumerator()
        {
            return new ChapterEnumerator(_taleData);
        }
    }

    public class ChapterEnumerator : IEnumerator<TaleData>
    {
        private readonly TaleData[] _taleData;
        private int _currentChapterIdx = -1;

        public ChapterEnumerator(TaleData[] taleData)
        {
            _taleData = taleData;
        }

        /// <summary>
        /// Gathers every chapter's NextChapterIdentifier and returns the first chapter whose own
        /// identifier is not among them. For chapters A(id 1, next 2) and B(id 2, next -1), the
        /// gathered ids are {2, -1}, so A is first. When every chapter is referenced, the method
        /// logs an error and falls back to index 0.
        /// </summary>
        private int GetFirstChapterIdx()
        {
            var usedNextChapterIdentifiers = new List<int>();

            for (var chapterIdentifier = 0; chapterIdentifier < _taleData.Length; chapterIdentifier++)
            {
                usedNextChapterIdentifiers.Add(_taleData[chapterIdentifier].NextChapterIdentifier);
            }

            for (var chapterIdx = 0; chapterIdx < _taleData.Length; chapterIdx++)
            {
                if (!usedNextChapterIdentifiers.Contains(_taleData[chapterIdx].ChapterOctopusIdentifier))
                {
                    return chapterIdx;
                }
            }

            Log.Error("Unable to find first scene in chapter: " + _taleData[0].ChapterName);
            return 0;
        }

        /// <summary>
        /// Returns the index of the chapter whose identifier equals this chapter's next identifier,
        /// or -1 when none matches, which ends the enumeration.
        /// </summary>
        private int GetNextChapterIdx(int idx)
        {
            var nextChapterIdentifier = _taleData[idx].NextChapterIdentifier;

            for (var chapterIdx = 0; chapterIdx < _taleData.Length; chapterIdx++)
            {
                if (_taleData[chapterIdx].ChapterOctopusIdentifier == nextChapterIdentifier)
                {
                    return chapterIdx;
                }
            }

            return -1;
        }

        /// <summary>
        /// Valid only after MoveNext has returned true.
        /// </summary>
        public TaleData Current => _taleData[_currentChapterIdx];

        object System.Collections.IEnumerator.Current => Current;

        public bool MoveNext()
        {
            // The first call picks the chain's start, and later calls follow the links. After the
            // end, the index is -1 again, so a further call starts over from the first chapter.
            _currentChapterIdx = _currentChapterIdx < 0 ? GetFirstChapterIdx() : GetNextChapterIdx(_currentChapterIdx);
            return _currentChapterIdx > -1;
        }

        /// <summary>
        /// Puts the enumerator on the first chapter itself rather than before it, so Current is
        /// available at once and the next MoveNext goes to that chapter's successor.
        /// </summary>
        public void Reset()
        {
            _currentChapterIdx = GetFirstChapterIdx();
        }

        public void Dispose()
        {
        }
    }
}
