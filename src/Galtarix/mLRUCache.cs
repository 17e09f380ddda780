/*
 * Keeps a bounded least-recently-used store of values tied to one string context, filled on demand
 * through a fetch callback or ahead of time by a background thread. A linked list orders entries
 * from most recent at the front to least recent at the back, and a dictionary maps each key to its
 * list node so lookups and moves need no scan. Any call carrying a different context empties the
 * cache first. AssignPrefetchKeys queues hints and StartPrefetch must follow it, because the
 * worker exits once it finds no hints. One mutex guards the list, the map and both prefetch lists.
 */
using System.Collections.Generic;
using System.Threading;
using System;
namespace Galtarix
{
    /// <summary>
    /// The list and map always hold the same keys, because every insert and eviction updates both
    /// while holding the mutex. A cache size of zero turns caching off: Get goes straight to the
    /// callback and Insert stores nothing.
    /// </summary>
    public class mLRUCache<TKey, TValue> : IDisposable
    {
        /// <summary>
        /// The back node is the next one to evict.
        /// </summary>
        private readonly LinkedList<KeyValuePair<TKey, TValue>> m_oCacheList = new LinkedList<KeyValuePair<TKey, TValue>>();
        /// <summary>
        /// Points at nodes inside m_oCacheList, so InternalTouch can unlink and relink a node in
        /// constant time.
        /// </summary>
        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> m_oCacheMap = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();
        private int m_nCacheSize;
        /// <summary>
        /// Maximum number of hints per FetchBulk call: 25 hints are fetched as blocks of 10, 10 and
        /// 5.
        /// </summary>
        private int m_nPrefetchBlockSize;
        private uint m_nCacheHits;
        private uint m_nCacheMiss;
        private uint m_nCachePrefetches;
        private uint m_nPrefetchWaits;                                  
        private List<TKey> m_plPrefetchHints;
        /// <summary>
        /// The block the worker is fetching right now; Get checks it to choose between waiting and
        /// fetching the key itself.
        /// </summary>
        private List<TKey> m_plPrefetchingKeys;
        private string m_sContext;
        /// <summary>
        /// Captured when hints are assigned, so a fetched block is inserted only while the cache
        /// still holds that context.
        /// </summary>
        private string m_sPrefetchContext;
        private Mutex m_pCacheMutex;
        /// <summary>
        /// Starts at zero so waiters block until the worker releases one permit per registered
        /// waiter.
        /// </summary>
        private Semaphore m_pPrefetchGateSemaphore;
        private int m_nPrefetchWaitCount;
        private ICachePreFetchCallback<TKey, TValue> m_pFetchCallback;
        private bool m_bCancelThread;
        private Thread m_pThread;
        /// <summary>
        /// Set when the worker throws, and rethrown by any Get that times out while waiting.
        /// </summary>
        private Exception m_pPrefetchThreadException;

        /// <summary>
        /// Sets a capacity of 1000 and blocks of 10, with no callback; one must be supplied before
        /// Get or prefetching is used.
        /// </summary>
        public mLRUCache()
        {
            m_sContext = string.Empty;
            m_nCacheSize = 1000;
            m_nCacheHits = 0;
            m_nCacheMiss = 0;
            m_nCachePrefetches = 0;
            m_nPrefetchWaits = 0;
            m_pThread = null;
            m_nPrefetchBlockSize = 10;
            m_pPrefetchThreadException = null;
            m_pCacheMutex = new Mutex();
            m_pPrefetchGateSemaphore = new Semaphore(0, int.MaxValue);
            m_nPrefetchWaitCount = 0;
            m_pFetchCallback = null;
            m_plPrefetchHints = new List<TKey>();
            m_plPrefetchingKeys = new List<TKey>();
        }

        public mLRUCache(uint nCacheSize, ICachePreFetchCallback<TKey, TValue> pFetchCallback) : this(pFetchCallback)
        {
            m_nCacheSize = (int)nCacheSize;
        }

        public mLRUCache(ICachePreFetchCallback<TKey, TValue> pFetchCallback) : this()
        {
            m_pFetchCallback = pFetchCallback;
        }

        /// <summary>
        /// Only flags the worker to stop; Dispose waits for it afterwards.
        /// </summary>
        private void Cleanup()
        {
            if (m_pThread != null)
            {
                m_bCancelThread = true;
            }
            Clear();
        }

        public void Clear()
        {
            m_pCacheMutex.WaitOne();
            m_oCacheList.Clear();
            m_oCacheMap.Clear();
            m_sContext = string.Empty;
            m_pCacheMutex.ReleaseMutex();
        }

        public void Clear(string sNewContext)
        {
            m_pCacheMutex.WaitOne();
            m_oCacheList.Clear();
            m_oCacheMap.Clear();
            m_sContext = sNewContext;
            m_pCacheMutex.ReleaseMutex();
        }

        /// <summary>
        /// Shrinking evicts from the back until the count fits, while growing changes only the
        /// limit. With 5 entries and a new size of 3, the two least recently used entries are
        /// dropped.
        /// </summary>
        public void SetCacheSize(int nCacheSize)
        {
            m_pCacheMutex.WaitOne();
            m_nCacheSize = nCacheSize;
            if (m_oCacheList.Count > m_nCacheSize)
	        {
                do 
	            {
		            // remove from the end.
		            var oKeyValuePair = m_oCacheList.Last.Value;
		            m_oCacheMap.Remove(oKeyValuePair.Key);
		            m_oCacheList.RemoveLast();
                } while (m_oCacheList.Count > m_nCacheSize);
	        }

            m_pCacheMutex.ReleaseMutex();
        }

        public string GetCacheStats()
        {
            string sRetVal = "\nCache hit count:  " + m_nCacheHits;

            sRetVal += "\nCache miss count: " + m_nCacheMiss;
            sRetVal += "\nCache prefetches: " + m_nCachePrefetches;
            sRetVal += "\nCache waited for prefetch: " + m_nPrefetchWaits;

            return sRetVal;
        }

        public void SetCallback(ICachePreFetchCallback<TKey, TValue> pFetchCallback)
        {
            m_pFetchCallback = pFetchCallback;
        }

        public string GetContext()
        {
            return m_sContext;
        }

        public void Insert(string sContext, TKey nKey, TValue oValue)
        {
            if (m_nCacheSize != 0)
            {
                // See if we need to clear for a new context

                if (sContext != m_sContext)
                {
                    Clear(sContext);
                    m_sContext = sContext;
                }

                m_pCacheMutex.WaitOne();

                // Is it already in cache, if so move to the front of the list (MRU) and avoid heap allocation and refresh
                if (m_nCacheSize != 0 && m_oCacheMap.ContainsKey(nKey))
                {
                    InternalTouch(nKey);
                    m_pCacheMutex.ReleaseMutex();
                    return;
                }

                var oKeyValuePair = new KeyValuePair<TKey, TValue>(nKey, oValue);
                var oLinkedListNode = new LinkedListNode<KeyValuePair<TKey, TValue>>(oKeyValuePair);
                m_oCacheList.AddFirst(oLinkedListNode);
                m_oCacheMap.Add(nKey, oLinkedListNode);

                // Make sure we are under the cache size
                if (m_oCacheList.Count > m_nCacheSize)
                {
                    do
                    {
                        // remove from the end.
                        var oKeyValuePairInner = m_oCacheList.Last.Value;
                        m_oCacheMap.Remove(oKeyValuePairInner.Key);
                        m_oCacheList.RemoveLast();
                    } while (m_oCacheList.Count > m_nCacheSize);
                }
                m_pCacheMutex.ReleaseMutex();
            }
            
        }

        /// <summary>
        /// On a context mismatch the cache is emptied and false is returned.
        /// </summary>
        public bool Exists(string sContext, TKey nKey)
        {
            if (sContext != m_sContext)
            {
                Clear(sContext);
                return false;
            }

            m_pCacheMutex.WaitOne();
            bool bRetVal;

            if (m_nCacheSize == 0)
            {
                bRetVal = false; //might be a full cache
            }
            else
            {
                bRetVal = m_oCacheMap.ContainsKey(nKey);
            }

            m_pCacheMutex.ReleaseMutex();

            return bRetVal;
        }

        /// <summary>
        /// The caller must hold the mutex and the key must be in the map, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private void InternalTouch(TKey nKey)
        {
            if (m_nCacheSize != 0)
            {
                var oLinkedListNode = m_oCacheMap[nKey];
                m_oCacheList.Remove(oLinkedListNode);
                m_oCacheList.AddFirst(oLinkedListNode);
            }
        }

        /// <summary>
        /// Same check as Exists, but with no locking or context handling, for callers that already
        /// hold the mutex.
        /// </summary>
        private bool InternalExists(TKey nKey)
        {
            if (m_nCacheSize == 0)
            {
                return false;//might be a full cache
            }
            return m_oCacheMap.ContainsKey(nKey);
        }

        public TValue Get(string sContext, TKey nKey)
        {
            if (sContext != m_sContext)
            {
                Clear(sContext);
            }
            // get from fetch callback if there is no cache.
            if (m_nCacheSize == 0)
            {
                return m_pFetchCallback.Fetch(sContext, nKey);
            }   
            
            m_pCacheMutex.WaitOne();

            // The loop repeats after each wait because the awaited block may not have stored the
            // key, for example when the context changed first. Each pass counts another miss.
            if (!m_oCacheMap.ContainsKey(nKey))
            {
                do
                {
                    ++m_nCacheMiss;
                    if (m_plPrefetchingKeys.Contains(nKey))
                    {
                        // Registered under the mutex so the worker releases exactly this many
                        // permits after inserting the block.
                        m_nPrefetchWaitCount += 1;
                        // The mutex must be released before waiting, or the worker could never
                        // take it to insert the block and signal.
                        m_pCacheMutex.ReleaseMutex();
                        ++m_nPrefetchWaits;

                        // Waits in 5-second slices, so a failure stored by the worker is noticed
                        // and rethrown.
                        if (!m_pPrefetchGateSemaphore.WaitOne(5000))
                        {
                            do
                            {
                                if (m_pPrefetchThreadException != null)
                                    throw m_pPrefetchThreadException;

                            } while (!m_pPrefetchGateSemaphore.WaitOne(5000));
                        }
                        m_pCacheMutex.WaitOne();
                    }
                    else
                    {
                        //release mutex and fetch from callback if not found.
                        m_pCacheMutex.ReleaseMutex();
                        // The callback runs outside the mutex so a slow fetch does not block other
                        // callers; Insert then takes the mutex itself.
                        var oGetValue = m_pFetchCallback.Fetch(sContext, nKey);
                        Insert(sContext, nKey, oGetValue);
                        return oGetValue;
                    }
                } while (!m_oCacheMap.ContainsKey(nKey));
            }
            ++m_nCacheHits;
            var oKeyValuePair = m_oCacheMap[nKey].Value;
            var oValue = oKeyValuePair.Value;
            InternalTouch(nKey);
            m_pCacheMutex.ReleaseMutex();

            return oValue;

        }

        /// <summary>
        /// Clear takes the same mutex again, which a Mutex allows for the thread that owns it.
        /// </summary>
        public void Touch(string sContext, TKey nKey)
        {
            m_pCacheMutex.WaitOne();

            if (sContext != m_sContext)
	        {
	  	        Clear(sContext);
	        }
	        else if (InternalExists(nKey))
	        {
		        InternalTouch(nKey);
	        }

            m_pCacheMutex.ReleaseMutex();
        }

        public void StartPrefetch()
        {
            m_bCancelThread = false;
            m_pPrefetchThreadException = null;
            var oThread = new Thread(PrefetchThread);
            m_pThread = oThread;
            // The instance is passed as the thread parameter to the static entry point.
            oThread.Start(this);
        }

        /// <summary>
        /// The worker sees the flag only between blocks, after any FetchBulk call in progress
        /// returns.
        /// </summary>
        public void StopPrefetch()
        {
            if (m_pThread != null)
            {
                m_bCancelThread = true;
            }
        }

        public void StopPrefetchAndWait()
        {
            if (m_pThread != null)
            {
                m_bCancelThread = true;
                // Waits at most 10 seconds, and the reference is cleared whether or not the thread
                // has ended.
                m_pThread.Join(10000);
                m_pThread = null;
            }
        }

        /// <summary>
        /// Replaces earlier hints with the given keys that are not yet cached, in order, and
        /// records their context.
        /// </summary>
        public void AssignPrefetchKeys(string sContext, List<TKey> plPrefetchKeys)
        {
            if (sContext != m_sContext)
            {
                Clear(sContext);
            }

            m_pCacheMutex.WaitOne();
            m_plPrefetchHints.Clear();
            m_sPrefetchContext = sContext;

            // The loop breaks only after processing index nCount, so indices 0 through nCount are
            // examined. With a size of 3 and 10 keys, up to four keys become hints; with a size of
            // zero, only the first key is examined.
            var nCount = Math.Min(m_nCacheSize, plPrefetchKeys.Count);
            for (var i = 0; i < plPrefetchKeys.Count; ++i)
            {
                var nKey = plPrefetchKeys[i];
                if (m_nCacheSize == 0 || !m_oCacheMap.ContainsKey(nKey))
                {
                    m_plPrefetchHints.Add(plPrefetchKeys[i]);
                }
                if (i >= nCount)
                {
                    break;
                }
            }
            m_pCacheMutex.ReleaseMutex();
        }

        private static void PrefetchThread(object pParam)
        {
            ((mLRUCache<TKey, TValue>)pParam).PrefetchThreadWorker();
        }

        /// <summary>
        /// Each pass takes a block of hints under the mutex, fetches it in bulk outside the mutex,
        /// inserts it under the mutex, then wakes the Get calls waiting on that block.
        /// </summary>
        private void PrefetchThreadWorker()
        {
            try
            {
                while (!m_bCancelThread)
                {
                    m_pCacheMutex.WaitOne();

                    // An empty hint list ends the thread, so new hints need another StartPrefetch.
                    if (m_plPrefetchHints.Count == 0)
                    {
                        m_pCacheMutex.ReleaseMutex();
                        return;
                    }

                    var nPrefetchCount = Math.Min(m_nPrefetchBlockSize, m_plPrefetchHints.Count);
                    var sContext = m_sPrefetchContext;

                    m_plPrefetchingKeys.Clear();
                    // Keys move from hints to the in-flight list in one locked step, so Get never
                    // finds a key half moved.
                    m_plPrefetchingKeys.AddRange(m_plPrefetchHints.GetRange(0, nPrefetchCount));
                    m_plPrefetchHints.RemoveRange(0, nPrefetchCount);

                    m_pCacheMutex.ReleaseMutex();

                    // Value i is stored under key i, so FetchBulk's results are taken in key
                    // order.
                    var plValues = m_pFetchCallback.FetchBulk(sContext, m_plPrefetchingKeys);
                    m_nCachePrefetches += (uint)plValues.Count;

                    // The block is inserted under the mutex, and only while the cache still holds
                    // the context its keys were assigned in.
                    m_pCacheMutex.WaitOne();

                    // Insertion stops once the context changes, and the rest of the block is
                    // discarded.
                    for (var i = 0; i < plValues.Count && sContext == m_sContext; ++i)
                    {
                        Insert(sContext, m_plPrefetchingKeys[i], plValues[i]);
                    }

                    m_plPrefetchingKeys.Clear();

                    // Releasing exactly the registered count brings the semaphore back to zero
                    // once every waiter is freed.
                    var nCount = m_nPrefetchWaitCount;
                    if (nCount>0)
                    {
                        m_pPrefetchGateSemaphore.Release(nCount);
                        m_nPrefetchWaitCount = 0;
                    }

                    m_pCacheMutex.ReleaseMutex();
                }
            }
            catch (Exception ex)
            {
                // Stored so that a caller blocked on a prefetch can rethrow it instead of waiting
                // forever. The keys of the failed block are no longer in flight, so later gets
                // fetch them themselves.
                m_pCacheMutex.WaitOne();
                m_plPrefetchingKeys.Clear();
                m_pPrefetchThreadException = ex;
                m_pCacheMutex.ReleaseMutex();
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Clears the cache and flags the worker, then waits for it; a call with false does
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Cleanup();
                StopPrefetchAndWait();
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
