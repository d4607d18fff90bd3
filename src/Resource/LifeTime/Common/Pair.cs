/*
 * Mutable value type holding two public fields of types T and V.
 */
namespace LanviVex.Resource.LifeTime.Common
{
	public struct Pair<T,V>
	{
		public T o1;
		public V o2 ;
	}
}
