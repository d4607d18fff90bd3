/*
 * Contract for receiving PropertyChanged events from a source object.
 */
using System.Linq.Expressions;
using System.ComponentModel;

namespace LanviVex.Utils
{
	public interface IPropertyChangedListener
	{
		void SourcePropertyChanged(object sender, PropertyChangedEventArgs args);
	}
}
