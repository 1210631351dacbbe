/*
 * Pairs a TGPackage with its bucket string, both fixed at construction.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace SyleRex.TG {
    public class TGUnprocessedPurchaseInfo {
        public readonly string Bucket;
        public readonly TGPackage Package;

        public TGUnprocessedPurchaseInfo(TGPackage package, string bucket) {
            Package = package;
            Bucket = bucket;
        }
    }
}
