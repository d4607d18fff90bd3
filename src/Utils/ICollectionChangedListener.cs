/*
 * Contract for receiving collection-change events through a handler with the standard (sender,
 * args) signature.
 */
using NotifyCollectionChangedEventArgs = System.Collections.Specialized.NotifyCollectionChangedEventArgs;

namespace LanviVex.Utils
{
	public interface ICollectionChangedListener
	{
		void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e);
	}
}
