/*
 * Stores named byte arrays in a Unity asset. Unity does not serialize dictionaries, so before
 * saving the dictionary is flattened into an array of name and data pairs, and after loading it is
 * rebuilt from that array. The array is only a serialization copy, and code should read and write
 * Binaries.
 */
using UnityEngine;

namespace SyleRex.TG.General
{
    public class BinariesPackage : ScriptableObject, ISerializationCallbackReceiver
    {
        /// <summary>
        /// This is the only form Unity saves. It is rebuilt from Binaries on every save.
        /// </summary>
        [SerializeField] private BinaryPackageSerializable[] serializedBinaries;

        public System.Collections.Generic.Dictionary<string, byte[]> Binaries =
            new System.Collections.Generic.Dictionary<string, byte[]>();

        #region Seralization/Deserialization Classes

        [System.Serializable]
        private struct BinaryPackageSerializable
        {
            public string Name;
            public byte[] Data;

            public BinaryPackageSerializable(string name, byte[] data)
            {
                Name = name;
                Data = data;
            }
        }

        #endregion Seralization/Deserialization Classes

        #region Implementation of ISerializationCallbackReceiver

        public void OnBeforeSerialize()
        {
            // Array order follows the dictionary's enumeration order.
            serializedBinaries = new BinaryPackageSerializable[Binaries.Count];

            var index = 0;
            foreach (var kvp in Binaries)
            {
                serializedBinaries[index] = new BinaryPackageSerializable(kvp.Key, kvp.Value);
                index++;
            }
        }

        public void OnAfterDeserialize()
        {
            // The dictionary is cleared first, so entries left from before loading do not mix with
            // the loaded ones.
            Binaries.Clear();

            foreach (var serBinary in serializedBinaries)
            {
                // Add throws if two saved entries share a name.
                Binaries.Add(serBinary.Name, serBinary.Data);
            }
        }

        #endregion Implementation of ISerializationCallbackReceiver
    }
}
