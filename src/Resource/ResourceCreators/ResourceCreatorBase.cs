using System;
using LanviVex.Resource.Conversions;

namespace LanviVex.Resource.ResourceCreators
{
    /// <summary>
    /// Base of the resource creators whose resources are of type <typeparamref name="T"/>.
    /// </summary>
    public abstract class ResourceCreatorBase<T> : IResourceCreator
    {
        private TypeTransformationGraph _Graph;

        #region IResourceCreator Members
        /// <inheritdoc/>
        public TTo TransformTo<TTo>(object resource)
        {
            if (_Graph == null)
            {
                _Graph = new TypeTransformationGraph();
                Populate(_Graph);
            }
            return _Graph.Transform<TTo>(resource);
        }

        /// <inheritdoc/>
        public object CreateResource()
        {
            return DoCreateResource();
        }

        /// <inheritdoc/>
        public void Dispose(object resource)
        {
            DoDispose((T)resource);
        }
        #endregion

        #region Abstract methods
        /// <summary>
        /// Add the transformations that <see cref="TransformTo"/> may use.
        /// </summary>
        protected virtual void Populate(TypeTransformationGraph graph)
        {
        }

        protected abstract T DoCreateResource();

        protected abstract void DoDispose(T resource);
        #endregion
    }
}
