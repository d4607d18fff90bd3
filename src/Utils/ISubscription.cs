/*
 * Disposable subscription contract with an explicit Subscribe step, a flag that reports it, and
 * its own extension repository.
 */
using System;
using System.Linq.Expressions;
using System.Windows;

namespace LanviVex.Utils
{
		public interface ISubscription : IDisposable
		{
			void Subscribe();
			bool HasSubscribed { get; }

			ScopedExtensionRepository ExtensionRepository { get; }
		}
}
