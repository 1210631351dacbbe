using System;
using System.Collections.Generic;

namespace SharedCore
{
    /// <summary>
    /// A value held by reference (so lambdas and coroutines can share it) that tells
    /// OnValueChanged when it is set: on every set, or only when it changes if notifyOnlyOnChange.
    /// </summary>
    public class ObservableValue<T>
    {
        private T _value;
        private readonly bool _notifyOnlyOnChange;

        public event Action<T> OnValueChanged;

        public ObservableValue(T value, bool notifyOnlyOnChange = true)
        {
            _value = value;
            _notifyOnlyOnChange = notifyOnlyOnChange;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                bool changed = !EqualityComparer<T>.Default.Equals(_value, value);
                _value = value;
                if ((changed || !_notifyOnlyOnChange) && OnValueChanged != null)
                    OnValueChanged(value);
            }
        }
    }
}
