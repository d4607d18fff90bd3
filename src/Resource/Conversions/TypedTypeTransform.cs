using System;

namespace LanviVex.Resource.Conversions
{
    /// <summary>
    /// A <see cref="TypeTransformation"/> from <typeparamref name="TFrom"/>
    /// to <typeparamref name="TTo"/>, written with typed methods.
    /// </summary>
    public abstract class TypedTypeTransform<TFrom, TTo> : TypeTransformation
    {
        #region TypeTransformation Members
        /// <inheritdoc/>
        public Type From
        {
            get { return typeof(TFrom); }
        }

        /// <inheritdoc/>
        public Type To
        {
            get { return typeof(TTo); }
        }

        /// <inheritdoc/>
        public object Transform(object obj)
        {
            return DoTransform((TFrom)obj);
        }

        /// <inheritdoc/>
        public virtual bool CanInvertTransform
        {
            get { return false; }
        }

        /// <inheritdoc/>
        public object InvertTransform(object obj)
        {
            return DoInvertTransform((TTo)obj);
        }
        #endregion

        protected abstract TTo DoTransform(TFrom obj);

        /// <summary>
        /// Transform back; a transform that has an inverse overrides it.
        /// </summary>
        protected virtual TFrom DoInvertTransform(TTo obj)
        {
            throw new NotSupportedException(GetType().Name + " has no inverse.");
        }
    }
}
