using System;
using System.ComponentModel;

namespace LanviVex.Utils
{
    /// <summary>
    /// Watch one property of a source object and raise <see cref="ValueChanged"/>
    /// each time its value really changes.
    /// </summary>
    /// <typeparam name="T">The type of the property.</typeparam>
    public class Subscription<T> : ISubscription, IPropertyChangedListener
    {
        #region variables
        private readonly object _Source;
        private readonly string _Property;
        private T _Value;
        private bool _HasSubscribed;
        private readonly ScopedExtensionRepository _ExtensionRepository = new ScopedExtensionRepository();
        #endregion

        #region ctors
        /// <summary>
        /// Create a subscription, not yet subscribed.
        /// </summary>
        /// <param name="source">The object that holds the property.</param>
        /// <param name="property">The name of the property.</param>
        public Subscription(object source, string property)
        {
            _Source = source;
            _Property = property;
        }
        #endregion

        /// <summary>
        /// Raised with the new value, then the old one, when the property changes.
        /// </summary>
        public event SubscriptionEventHandler<T> ValueChanged;

        #region ISubscription Members
        /// <inheritdoc/>
        public bool HasSubscribed
        {
            get { return _HasSubscribed; }
        }

        /// <inheritdoc/>
        public ScopedExtensionRepository ExtensionRepository
        {
            get { return _ExtensionRepository; }
        }

        /// <summary>
        /// Listen to the source and raise for its current value,
        /// so that the subscription starts in step.
        /// </summary>
        public void Subscribe()
        {
            if (_HasSubscribed)
            {
                return;
            }
            _HasSubscribed = true;

            INotifyPropertyChanged notifier = _Source as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged += SourcePropertyChanged;
            }
            Update();
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            INotifyPropertyChanged notifier = _Source as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged -= SourcePropertyChanged;
            }
            _HasSubscribed = false;
        }
        #endregion

        #region IPropertyChangedListener Members
        /// <inheritdoc/>
        public void SourcePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == _Property)
            {
                Update();
            }
        }
        #endregion

        private void Update()
        {
            T oldValue = _Value;
            _Value = (T)_Source.GetType().GetProperty(_Property).GetValue(_Source, null);

            if (!Utils<T>.AreEqual(_Value, oldValue) && ValueChanged != null)
            {
                ValueChanged(this, _Value, oldValue);
            }
        }
    }
}
