/*
 * Contract to create a resource, convert it to T, and dispose it.
 */
using LanviVex.Resource.Conversions;

namespace LanviVex.Resource
{
	public interface IResourceCreator
	{
		T TransformTo<T>(object resource);

		object CreateResource();

		void Dispose(object resource);
	}
}
