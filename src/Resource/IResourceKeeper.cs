/*
 * Contract that holds named resources, each registered with a creator and a lifetime manager.
 */
namespace LanviVex.Resource
{
	public interface IResourceKeeper
	{
		T Get<T>(string name);

		void AddResource(string name, IResourceCreator creator, IResourceLifeTimeManager lifeTime);

		void RemoveResource(string name);

		void CleanResources();
	}
}
