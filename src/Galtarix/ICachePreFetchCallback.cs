/*
 * Callback contract for loading cache values singly or in bulk, given a context string.
 */
using System;
using System.Collections.Generic;

namespace Galtarix
{
	public interface ICachePreFetchCallback<TKey, TValue>
	{
		TValue Fetch(String sContext, TKey nKey);

		List<TValue> FetchBulk(String sContext, List<TKey> lnKeys);
	};
}
