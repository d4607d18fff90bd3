/*
 * Contract for objects that return an extension looked up by type T.
 */
namespace LanviVex
{
	public interface IExtensibleObject
	{
		T GetExtension<T>();
	}
}
