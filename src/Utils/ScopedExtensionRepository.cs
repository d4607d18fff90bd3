/*
 * Stores at most one object per Type and resolves lookups through a chain of parent scopes,
 * nearest scope first. Writes go into this scope and are copied upward into each ancestor that
 * lacks its own entry for that type, stopping at the first ancestor that has one. Attaching a new
 * parent pushes existing entries upward in the same way, but only those the parent lacks.
 */
using System;
using System.Collections.Generic;

namespace LanviVex.Utils
{
	public class ScopedExtensionRepository
	{
		ScopedExtensionRepository _ParentScope;
		Dictionary<Type, object> _Extensions = new Dictionary<Type, object>();

		public ScopedExtensionRepository(ScopedExtensionRepository parentScope = null)
		{
			_ParentScope = parentScope;
		}

		public ScopedExtensionRepository ParentScope
		{
			get
			{
				return _ParentScope;
			}
			set
			{
				if (_ParentScope != value)
				{
					_ParentScope = value;
					if (_ParentScope != null)
					{
						foreach (var kv in _Extensions)
						{
							if (!_ParentScope.HasLocalExtension(kv.Key))
							{
								_ParentScope.SetExtension(kv.Key, kv.Value);
							}
						}
					}
				}
			}
		}

		public bool TryGetExtension<T>(out T result)
		{
			object newResult;
			var ret = TryGetExtension(typeof(T), out newResult);

			result = ret ? (T)newResult : default(T);

			return ret;
		}

		public bool TryGetExtension(Type type, out object result)
		{
			if (_Extensions.TryGetValue(type, out result))
			{
				return true;
			}
			else if (_ParentScope != null)
			{
				return _ParentScope.TryGetExtension(type, out result);
			}
			return false;
		}

		public T GetExtension<T>()
		{
			return (T)GetExtension(typeof(T));
		}

		public object GetExtension(Type type)
		{
			if (_Extensions.ContainsKey(type))
			{
				return _Extensions[type];
			}
			else if (_ParentScope != null)
			{
				return _ParentScope.GetExtension(type);
			}
			else
			{
				// At the root with no entry, this indexer throws KeyNotFoundException, where
				// TryGetExtension returns false instead.
				return _Extensions[type];
			}
		}

		public void SetExtension<T>(T extension)
		{
			SetExtension(typeof(T), extension);
		}


		bool HasLocalExtension(Type type)
		{
			object val;
			return _Extensions.TryGetValue(type, out val);
		}

		private void SetExtension(Type type, object extension)
		{
			SetExtensionLocal(type, extension);
			// Because the parent's SetExtension recurses, the value travels up until an ancestor
			// already holds the type.
			if (_ParentScope != null && !_ParentScope.HasLocalExtension(type))
			{
				_ParentScope.SetExtension(type, extension);
			}
		}

		private void SetExtensionLocal(Type type, object extension)
		{
			// Add throws ArgumentException if this scope already holds the type, so an extension
			// cannot be replaced.
			_Extensions.Add(type, extension);
		}
	}
}
