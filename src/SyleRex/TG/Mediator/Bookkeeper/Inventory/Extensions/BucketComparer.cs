/*
 * Compares bookkeeper buckets by version and goods count only, not by item ids or amounts. The
 * list comparison takes each source bucket, finds the target bucket with the same bucket id, and
 * applies the single-bucket rule to the pair. Hash codes come from each object's own GetHashCode.
 */
using System.Collections.Generic;
using BookkeeperBucket = Net.Sylerex.Services.Bookkeeper.Bucket;

namespace SyleRex.TG.Mediator.Bookkeeper.Inventory.Extensions
{
    public class BucketComparer : IEqualityComparer<List<BookkeeperBucket>>, IEqualityComparer<BookkeeperBucket>
    {
        public bool Equals(List<BookkeeperBucket> sourceBuckets, List<BookkeeperBucket> targetBuckets)
        {
            // Only source buckets are checked. Extra buckets in the target list don't affect the
            // result, and an empty source list returns true.
            for (var i = 0; i < sourceBuckets.Count; i++)
            {
                var sourceBucket = sourceBuckets[i];
                var targetBucket = targetBuckets.Find(b => b.Id.Bucket == sourceBucket.Id.Bucket);
                if (!Equals(sourceBucket, targetBucket))
                {
                    return false;
                }
            }
            return true;
        }

        public int GetHashCode(List<BookkeeperBucket> obj)
        {
            return obj.GetHashCode();
        }

        public bool Equals(BookkeeperBucket source, BookkeeperBucket target)
        {
            // A source bucket with no match in the target list arrives here as a null target,
            // which makes the lists unequal.
            if (source == null || target == null)
            {
                return false;
            }

            if (source.Version != target.Version)
            {
                return false;
            }

            // Goods are compared by count only. Two buckets with the same version and two goods
            // each compare equal even if their amounts differ.
            if (source.Goods.Count != target.Goods.Count)
            {
                return false;
            }
            return true;
        }

        public int GetHashCode(BookkeeperBucket obj)
        {
            return obj.GetHashCode();
        }
    }
}
