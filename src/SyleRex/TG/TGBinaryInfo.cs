/*
 * Copies each field of a BinaryInfo into an immutable struct; the readonly fields are set once in
 * the constructor and cannot change afterward.
 */
using SyleRex.TG.Bundles.Config;

namespace SyleRex.TG {
    public struct TGBinaryInfo {
        public readonly long FileId;
        public readonly string Name;
        public readonly bool DelayedDownload;
        public readonly long Version;
        public readonly string Location;
        public readonly string Sha256;

        public TGBinaryInfo(BinaryInfo binary)
        {
            FileId = binary.FileId;
            Name = binary.Name;
            Version = binary.Version;
            Location = binary.Location;
            Sha256 = binary.Sha256;
            DelayedDownload = binary.DelayedDownload;
        }
    }
}
