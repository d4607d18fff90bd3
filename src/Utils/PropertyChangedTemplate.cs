using System;
using System.Collections.Generic;
using System.Reflection;

namespace LanviVex.Utils
{
    /// <summary>
    /// Watch a property of each object it listens to and run the handlers
    /// given through <see cref="Do"/> when its value changes.
    /// </summary>
    /// <typeparam name="TSource">The type of the watched object.</typeparam>
    /// <typeparam name="TProperty">The type of the property.</typeparam>
    public class PropertyChangedTemplate<TSource, TProperty>
        : IListenerTemplate
    {
        private readonly string _Property;
        /// <summary>
        /// The name of the watched property.
        /// </summary>
        public string Property
        {
            get { return _Property; }
        }

        private readonly Binder<TSource> _Binder;
        /// <summary>
        /// The binder that holds this template.
        /// </summary>
        public Binder<TSource> Binder
        {
            get { return _Binder; }
        }

        private readonly List<SubscriptionEventHandler<TProperty>> _Handlers = new List<SubscriptionEventHandler<TProperty>>();

        public PropertyChangedTemplate(string property, Binder<TSource> binder)
        {
            _Property = property;
            _Binder = binder;
        }

        /// <summary>
        /// Add a handler that gets the new and the old value.
        /// </summary>
        /// <returns>This template.</returns>
        public PropertyChangedTemplate<TSource, TProperty> Do(SubscriptionEventHandler<TProperty> handler)
        {
            _Handlers.Add(handler);
            return this;
        }

        /// <summary>
        /// Create a subscription on <paramref name="obj"/>, not yet subscribed.
        /// </summary>
        /// <returns>A <see cref="Subscription&lt;TProperty&gt;"/>.</returns>
        public ISubscription Listen(object obj)
        {
            Subscription<TProperty> subscription = new Subscription<TProperty>(obj, _Property);
            subscription.ValueChanged += RunHandlers;
            return subscription;
        }

        private void RunHandlers(Subscription<TProperty> sender, TProperty newValue, TProperty oldValue)
        {
            foreach (SubscriptionEventHandler<TProperty> handler in _Handlers.ToArray())
            {
                handler(sender, newValue, oldValue);
            }
        }
    }

    /// <summary>
    /// Watch a property of a source and copy its value into the property
    /// of the same name on the target.
    /// </summary>
    /// <typeparam name="TSource">The source type.</typeparam>
    /// <typeparam name="TTarget">The target type.</typeparam>
    /// <typeparam name="TProperty">The type of the property.</typeparam>
    public class PropertyChangedTemplate<TSource, TTarget, TProperty>
        : PropertyChangedTemplate<TSource, TProperty>, ISynchronizerTemplate
    {
        public PropertyChangedTemplate(string property, Binder<TSource, TTarget> binder)
            : base(property, binder)
        {
        }

        /// <summary>
        /// Create a subscription on <paramref name="source"/> that writes
        /// each new value into <paramref name="target"/>.
        /// </summary>
        public ISubscription Listen(object source, object target)
        {
            Subscription<TProperty> subscription = (Subscription<TProperty>)Listen(source);
            PropertyInfo targetProperty = typeof(TTarget).GetProperty(Property);

            subscription.ValueChanged += (sender, newValue, oldValue) => targetProperty.SetValue(target, newValue, null);
            return subscription;
        }
    }
}
