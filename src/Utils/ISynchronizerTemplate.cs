/*
 * Contracts that start listening on one object, or on a source and target, and return an
 * ISubscription.
 */
using System;

namespace LanviVex.Utils
{
	public interface IListenerTemplate
	{
		ISubscription Listen(Object obj);
	}
	public interface ISynchronizerTemplate : IListenerTemplate
	{
		ISubscription Listen(object source, object target);
	}
}
