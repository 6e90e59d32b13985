/*
 * A Dictionary that Unity can serialize. Before serialization every entry is copied into two
 * parallel lists, and after deserialization the dictionary is cleared and rebuilt from those
 * lists, pairing them by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Map<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver {

    [SerializeField]private List<TKey> m_Keys = new List<TKey>();
    [SerializeField]private List<TValue> m_Values = new List<TValue>();

    public void OnBeforeSerialize() {
        m_Keys.Clear();
        m_Values.Clear();
        foreach (var kvp in this) {
            m_Keys.Add(kvp.Key);
            m_Values.Add(kvp.Value);
        }
    }

    public void OnAfterDeserialize() {
        Clear();
        // Unequal counts mean one of the type arguments did not serialize, so entries cannot be
        // paired; for example, 3 keys and 0 values throws instead of rebuilding. Add also throws
        // if the lists hold a duplicate key.
        if (m_Keys.Count != m_Values.Count) {
            throw new Exception(string.Format("there are {0} Keys and {1} Values after deserialization. Make sure that both key and value types are serializable.", m_Keys.Count, m_Values.Count));
        }
        for (var i = 0; i < m_Keys.Count; i++) {
            Add(m_Keys[i], m_Values[i]);
        }
    }
}
