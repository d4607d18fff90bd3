/*
 * Contracts for handing actions to a dispatcher, with or without a T argument.
 */
using System;

namespace LanviVex
{
	public interface IDispatcher
	{
		void BeginInvoke(Action action);
	}

	public interface IDispatcher<T> : IDispatcher
	{
		void BeginInvoke(Action<T> action);
	}
}
