/*
 * Checks mLRUCache against a Source that logs every single and bulk fetch: eviction of the least
 * recently used entry, the cache being emptied when another context is used, and background
 * prefetch. Source's two events let a test hold a bulk fetch open: InBulk tells that it has begun
 * and Release lets it finish, so a Get or a context change can be placed while keys are in flight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Galtarix;
using Xunit;

public class CacheTests
{
	/// <summary>Values "context:key" one at a time, "bulk context:key" in bulk, once Release is set; a bulk fetch throws Fail once.</summary>
	sealed class Source : ICachePreFetchCallback<int, string>
	{
		public readonly List<int> Fetched = new List<int>();
		public readonly List<int> Bulk = new List<int>();
		public readonly ManualResetEventSlim InBulk = new ManualResetEventSlim();
		public readonly ManualResetEventSlim Release = new ManualResetEventSlim(true);
		public Exception Fail;

		public string Fetch(string context, int key)
		{
			// Gets can run on Task.Run threads as well as the test thread, hence the lock.
			lock (Fetched)
				Fetched.Add(key);
			return context + ":" + key;
		}

		public List<string> FetchBulk(string context, List<int> keys)
		{
			Bulk.AddRange(keys);
			InBulk.Set();
			Release.Wait();
			// Exchange reads Fail and clears it in one step, so a second bulk call sees null.
			Exception fail = Interlocked.Exchange(ref Fail, null);
			if (fail != null)
				throw fail;
			return keys.Select(key => "bulk " + context + ":" + key).ToList();
		}
	}

	[Fact]
	public void Insert_BeyondTheSize_EvictsTheLeastRecentlyUsed()
	{
		var source = new Source();
		// Capacity 2: the Get of key 1 makes key 2 the least recently used, so inserting key 3
		// evicts 2; the Get is a hit, so Fetch is never called.
		using var cache = new mLRUCache<int, string>(2, source);
		cache.Insert("c", 1, "one");
		cache.Insert("c", 2, "two");
		Assert.Equal("one", cache.Get("c", 1));
		cache.Insert("c", 3, "three");
		Assert.False(cache.Exists("c", 2));
		Assert.True(cache.Exists("c", 1));
		Assert.True(cache.Exists("c", 3));
		Assert.Empty(source.Fetched);
	}

	[Fact]
	public void AnotherContext_ClearsTheCache()
	{
		var source = new Source();
		using var cache = new mLRUCache<int, string>(10, source);
		cache.Insert("a", 1, "cached");
		// Fetched holding key 1 twice shows that using context b dropped a's entry and going back
		// to a dropped b's, so "cached" is never returned.
		Assert.Equal("b:1", cache.Get("b", 1));
		Assert.Equal("a:1", cache.Get("a", 1));
		Assert.Equal(new[] { 1, 1 }, source.Fetched);
	}

	[Fact]
	public void Prefetch_FetchesTheUncachedKeysInBulk_AndAGetWaitsForAKeyInFlight()
	{
		var source = new Source();
		source.Release.Reset();
		using var cache = new mLRUCache<int, string>(10, source);
		cache.Insert("c", 1, "one");
		// Key 1 is already cached, so the bulk fetch receives only 2 and 3.
		cache.AssignPrefetchKeys("c", new List<int> { 1, 2, 3 });
		cache.StartPrefetch();
		source.InBulk.Wait();
		Task<string> get = Task.Run(() => cache.Get("c", 3));
		// Release is set only once the stats show the Get waiting, so its result must come from
		// the bulk fetch and not from a single Fetch.
		SpinWait.SpinUntil(() => cache.GetCacheStats().Contains("waited for prefetch: 1"), 5000);
		source.Release.Set();
		Assert.Equal("bulk c:3", get.Result);
		Assert.Equal(new[] { 2, 3 }, source.Bulk);
		Assert.Empty(source.Fetched);
	}

	[Fact]
	public void Touch_OfAnUncachedKey_LeavesTheCacheUsable()
	{
		var source = new Source();
		using var cache = new mLRUCache<int, string>(10, source);
		cache.Insert("c", 1, "one");
		cache.Touch("c", 2);
		Task<string> get = Task.Run(() => cache.Get("c", 1));
		// The Get runs on another thread with a 5 s bound, so a cache left blocked by Touch fails
		// the test rather than hanging it.
		Assert.True(get.Wait(5000));
		Assert.Equal("one", get.Result);
	}

	[Fact]
	public void Prefetch_OfAContextLeftDuringTheBulkFetch_IsNotCachedUnderTheNewOne()
	{
		var source = new Source();
		source.Release.Reset();
		using var cache = new mLRUCache<int, string>(10, source);
		cache.AssignPrefetchKeys("a", new List<int> { 1 });
		cache.StartPrefetch();
		source.InBulk.Wait();
		// Clear switches to context b while the bulk fetch for a is held; the Get must then fetch
		// "b:1" rather than return the prefetched "bulk a:1".
		cache.Clear("b");
		source.Release.Set();
		cache.StopPrefetchAndWait();
		Assert.Equal("b:1", cache.Get("b", 1));
	}

	[Fact]
	public void Prefetch_AfterAFailedBulkFetch_GetsFetchItsKeys_AndARestartForgetsTheError()
	{
		var source = new Source { Fail = new InvalidOperationException("down") };
		using var cache = new mLRUCache<int, string>(10, source);
		cache.AssignPrefetchKeys("c", new List<int> { 1 });
		cache.StartPrefetch();
		source.InBulk.Wait();
		// Release is still set from the constructor, so the bulk fetch throws at once; after the
		// prefetch stops, key 1 comes from a single Fetch.
		cache.StopPrefetchAndWait();
		Assert.Equal("c:1", cache.Get("c", 1));

		source.Release.Reset();
		source.InBulk.Reset();
		// Fail was cleared by the first bulk call, so this prefetch succeeds; the waiting Get
		// receiving its bulk value shows the first run's error is not reported again.
		cache.AssignPrefetchKeys("c", new List<int> { 2 });
		cache.StartPrefetch();
		source.InBulk.Wait();
		Task<string> get = Task.Run(() => cache.Get("c", 2));
		SpinWait.SpinUntil(() => cache.GetCacheStats().Contains("waited for prefetch: 1"), 5000);
		// Past the 5 s after which a waiter looks for an error of the prefetch thread.
		Thread.Sleep(5500);
		source.Release.Set();
		Assert.Equal("bulk c:2", get.Result);
	}
}
