/*
 * Dictionary contract that adds MergeSafe and RemoveSafe by key.
 */
using System.Collections.Generic;

namespace LanviVex.Collection
{
	public interface IThreadSafeDictionary<TKey, TValue> : IDictionary<TKey, TValue>
	{
		void MergeSafe(TKey key, TValue newValue);
		void RemoveSafe(TKey key);
	}
}
