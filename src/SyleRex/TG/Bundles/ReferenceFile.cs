/*
 * Identifies a holder of a stored file as a source kind plus an id, and compares two holders by
 * both fields, which List.Contains in FileStorageController.SetReference relies on.
 */
using System;

namespace SyleRex.TG.Bundles {
    [Serializable]
    public struct ReferenceFile : IEquatable<ReferenceFile> {
        public FileSource Source;
        public long Id;

        /// <summary>
        /// Id defaults to 0, as for a config reference, whose download URL in FileStorageController
        /// does not use the id.
        /// </summary>
        public ReferenceFile(FileSource source, long id = 0L) {
            Source = source;
            Id = id;
        }

        public bool Equals(ReferenceFile other) {
            return Source == other.Source && Id == other.Id;
        }
    }
}
