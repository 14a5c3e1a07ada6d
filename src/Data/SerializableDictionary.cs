using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obdevia.Games.My90s.Data
{
    /// <summary>
    /// A Dictionary that JsonUtility can save: its pairs go through two serialized lists.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
    {
        [SerializeField] private List<TKey> _keys = new List<TKey>();
        [SerializeField] private List<TValue> _values = new List<TValue>();

        /// <summary>
        /// Both lists are cleared first, so pairs removed since the last save are not written
        /// again.
        /// </summary>
        public void OnBeforeSerialize()
        {
            _keys.Clear();
            _values.Clear();
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                _keys.Add(pair.Key);
                _values.Add(pair.Value);
            }
        }

        public void OnAfterDeserialize()
        {
            Clear();
            // Pairs beyond the shorter list are dropped. A repeated key keeps its last value,
            // because the indexer overwrites.
            for (int i = 0; i < Math.Min(_keys.Count, _values.Count); i++)
            {
                this[_keys[i]] = _values[i];
            }
        }
    }
}
