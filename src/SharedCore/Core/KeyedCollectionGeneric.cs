using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SharedCore.Core
{
    /// <summary>
    /// A list of items that is also indexed by a key taken from each item.
    /// </summary>
    public class KeyedCollectionGeneric<TKey, TItem> : KeyedCollection<TKey, TItem>
    {
        private readonly Func<TItem, TKey> _keySelector;

        public KeyedCollectionGeneric(Func<TItem, TKey> keySelector, IEqualityComparer<TKey> comparer = null) : base(comparer)
        {
            _keySelector = keySelector;
        }

        protected override TKey GetKeyForItem(TItem item)
        {
            return _keySelector(item);
        }
    }
}
