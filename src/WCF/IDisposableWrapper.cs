/*
 * Disposable contract exposing the wrapped object of type T.
 */
using System;

namespace LanviVex.WCF
{
	public interface IDisposableWrapper<T> : IDisposable
	{
		T BaseObject { get; }
	}
}
