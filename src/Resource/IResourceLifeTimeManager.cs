/*
 * Contract with Keep taking a creator, a typed Get, and Clean.
 */
namespace LanviVex.Resource
{
	public interface IResourceLifeTimeManager
	{
		void Keep(IResourceCreator creator);
		T Get<T>();
		void Clean();
	}
}
