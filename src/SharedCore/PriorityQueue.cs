using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharedCore;

namespace SharedCore
{

    /// <summary>
    /// Values are grouped per priority in a SortedDictionary, so the lowest key, by P's default
    /// comparer, is always reached first. Within a group, values are kept in insertion order.
    /// </summary>
    public class PriorityQueue<P, V> : IEnumerable
    {
        private SortedDictionary<P, List<V>> _priorityQueues = new SortedDictionary<P, List<V>>();

        /// <summary>
        /// Equal priorities share one list; a new key gets its list on first use.
        /// </summary>
        public void Enqueue(P priority, V value)
        {
            List<V> Q;
            if (!this._priorityQueues.TryGetValue(priority, out Q))
            {
                Q = new List<V>();
                this._priorityQueues.Add(priority, Q);
            }

            Q.Add(value);
        }

        /// <summary>
        /// Extrae y devuelve el último elemento del grupo con la menor prioridad.
        /// </summary>
        /// <returns> V </returns>
        public V Dequeue()
        {
            // First() throws InvalidOperationException when the queue is empty, so check Any()
            // before calling.
            var pair = _priorityQueues.First();
            // Takes the newest value of the lowest group, so equal priorities come out last in,
            // first out. For example, enqueue (1,a), (1,b), (0,c) and dequeue gives c, b, a.
            var v = pair.Value.Last();
            pair.Value.RemoveAt(pair.Value.Count - 1);
            // Empty groups are removed so that First() always lands on a group holding values.
            if (pair.Value.Count == 0)
            {
                _priorityQueues.Remove(pair.Key);
            }
            return v;
        }


        /// <summary>
        /// Extrae y devuelve el grupo con la menor prioridad
        /// </summary>
        /// <returns>List<V></returns>
        public List<V> DequeueGroup()
        {
            // Throws on an empty queue. The caller receives the group's own list, not a copy.
            var pair = _priorityQueues.First();
            _priorityQueues.Remove(pair.Key);
            return pair.Value;
        }


        /// <summary>
        /// Retorna la cola con la prioridad dada
        /// </summary>
        /// <returns>List<V></returns>
        public List<V> GetQueue(P priority)
        {
            // Returns the live list for this priority, or null when no group has it.
            return _priorityQueues.ContainsKey(priority) ? _priorityQueues[priority] : null;
        }

        /// <summary>
        /// Metodo que nos dice si una cola de prioridad está vacía
        /// </summary>
        /// <returns> bool </returns>
        public bool IsEmpty()
        {
            return !_priorityQueues.Any();
        }

        public bool Any()
        {
            return _priorityQueues.Any();
        }

        /// <summary>
        /// Metodo Clear por el que borramos todo el contenido de la cola de prioridad
        /// </summary>
        /// <returns>void</returns>    
        public void Clear()
        {
            _priorityQueues.Clear();
        }

        /// <summary>
        /// Walks every group, so the cost grows with the number of distinct priorities.
        /// </summary>
        public int Count()
        {
            int count = 0;
            foreach (var que in _priorityQueues)
            {
                count += que.Value.Count;
            }

            return count;
        }

        /// <summary>
        /// Enumerates a snapshot: values in ascending priority, insertion order within each group.
        /// This is the reverse of Dequeue order within a group, and changes made after this call
        /// are not seen.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
             return new PriorityQueueEnumerator<V>(_priorityQueues);
        }

        class PriorityQueueEnumerator<T> : IEnumerator<T>
        {
            List<T> _operations;
            int _position = -1;
            private T _current;

            public PriorityQueueEnumerator(SortedDictionary<P, List<T>> priorityQueues)
            {
                // The flattened copy is taken once, at construction.
                this._operations = priorityQueues.SelectMany(queues => queues.Value, (queues, operation) => operation).ToList();
            }

             IEnumerator getEnumerator()
            {
                return this;
            }

            public bool MoveNext()
            {
                _position++;
                return (_position < _operations.Count);
            }

            public void Reset()
            {
                _position = -1;
            }

            T IEnumerator<T>.Current { get { return _current; } }

            public object Current
            {
                get
                {
                    try
                    {
                        return _operations[_position];
                    }
                    catch (IndexOutOfRangeException)
                    {
                        throw new System.InvalidOperationException();
                    }
                }
            }

            public void Dispose()
            {

            }



        }
    }

}
