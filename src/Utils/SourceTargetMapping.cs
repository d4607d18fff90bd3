/*
 * Keeps a one-to-one mapping that can be looked up from either side. It is backed by two
 * dictionaries that AddMapping and RemoveMapping change together. The plain getters throw
 * KeyNotFoundException for unknown keys, while the OrDefault variants return default.
 */
using System.Windows.Markup;
using System.Collections.Generic;


namespace LanviVex.Utils
{
	public class SourceTargetMapping<TSource, TTarget>{
		Dictionary<TSource, TTarget> _SourceTargets = new Dictionary<TSource, TTarget>();
		Dictionary<TTarget, TSource> _TargetSources = new Dictionary<TTarget, TSource>();

		/// <summary>
		/// Internal cause the two should always be in sync
		/// </summary>
		internal void AddMapping(TSource source, TTarget target)
		{
			_SourceTargets.Add(source, target);
			_TargetSources.Add(target,source);
		}

		/// <summary>
		/// Internal cause the two should always be in sync
		/// </summary>
		internal void RemoveMapping(TSource source)
		{
			// The target has to be read before removal so the reverse entry can be found. An
			// unknown source throws here before either dictionary changes.
			var target = _SourceTargets[source];
			_SourceTargets.Remove(source);
			_TargetSources.Remove(target);
		}

		public TSource GetSource(TTarget target)
		{
			return _TargetSources[target];
		}

		public TTarget GetTarget(TSource source)
		{
			return _SourceTargets[source];
		}

		public TSource GetSourceOrDefault(TTarget target)
		{
			// Dictionary lookups throw on a null key, so a null key returns default first.
			if (object.ReferenceEquals(null,target))
			{
				return default(TSource);
			}
			if (!_TargetSources.ContainsKey(target))
			{
				return default(TSource);
			}

			return GetSource(target);
		}

		public TTarget GetTargetOrDefault(TSource source)
		{
			if (object.ReferenceEquals(null,source))
			{
				return default(TTarget);
			}
			if (!_SourceTargets.ContainsKey(source))
			{
				return default(TTarget);
			}

			return GetTarget(source);
		}
	}
}
