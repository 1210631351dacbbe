/*
 * Compares arrays of buckets and single buckets. The array check walks the source array, and for
 * each bucket it finds the first target bucket with the same Id and requires the two to be equal
 * under the single-bucket check. The single-bucket check compares the goods count, the Id and the
 * Version, but not the goods themselves. Only source buckets are looked up, so extra target
 * buckets are ignored, and an empty source array equals any target.
 */
using System;
using System.Collections.Generic;

namespace SyleRex.TG.Mediator.Bookkeeper.Inventory.Extensions
{
	public class TGBucketComparer : IEqualityComparer<TGBucket[]>, IEqualityComparer<TGBucket>
    {
        public bool Equals(TGBucket[] sourceBuckets, TGBucket[] targetBuckets)
        {	
        	for (var i = 0; i < sourceBuckets.Length; i++)
        	{
        		var sourceBucket = sourceBuckets[i];
        		var targetBucket = Array.Find(targetBuckets, b => b.Id == sourceBucket.Id);
        		// This Equals binds to the TGBucket overload below, not to object.Equals, because
        		// that overload is the more specific match.
        		if (targetBucket == null || !Equals(sourceBucket, targetBucket)) return false;
        	}
        	
        	return true;
        }

        public int GetHashCode(TGBucket[] obj)
        {
        	return obj.GetHashCode();
        }

        public bool Equals(TGBucket sourceBucket, TGBucket targetBucket)
        {
	        if (sourceBucket.Goods.Length != targetBucket.Goods.Length)
	        {
		        return false;
	        }

	        if (sourceBucket.Id != targetBucket.Id)
	        {
		        return false;
	        }
	        
	        if (sourceBucket.Version != targetBucket.Version)
	        {
		        return false;
	        }
	        
	        return true;
        }
         
        public int GetHashCode(TGBucket obj)
        {
	        return obj.GetHashCode();
        }
    }
}
