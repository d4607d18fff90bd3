using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace LanviVex.Utils
{
    /// <summary>
    /// Represent a two way bindings
    /// between two object with a syntax separated in multiple call.
    /// </summary>
    /// <typeparam name="TSource">The source type</typeparam>
    public class Binder<TSource>
        : IListenerTemplate
    {
        #region methods to provide syntax
        /// <summary>
        /// Create a property watch based on a expression
        /// </summary>
        /// <typeparam name="TProperty">The type of the property</typeparam>
        /// <param name="property">A expression that safely designe a property</param>
        /// <returns>A new instance of PropertyChangedTemplate</returns>
        public PropertyChangedTemplate<TSource, TProperty> OnPropertyChanged<TProperty>(Expression<Func<TSource, TProperty>> property)
        {
            return OnPropertyChanged<TProperty>(NotifyPropertyChangedBase.GetPropertyName<TSource, TProperty>(property));
        }

        /// <summary>
        /// Create a property watch on the property <paramref name="property"/>
        /// </summary>
        /// <typeparam name="TProperty">The type of the property</typeparam>
        /// <param name="property">The name of the property</param>
        /// <returns>A new instance of PropertyChangedTemplate</returns>
        public PropertyChangedTemplate<TSource, TProperty> OnPropertyChanged<TProperty>(string property)
        {
            PropertyChangedTemplate<TSource, TProperty> listener = 
                GetListener<PropertyChangedTemplate<TSource, TProperty>>(property, 
                    () => new PropertyChangedTemplate<TSource, TProperty>(property, this));

            return listener;
        }

        private Dictionary<string, IListenerTemplate> _ListenerTemplatesByName = new Dictionary<string, IListenerTemplate>();
        
        private readonly ObservableCollection<IListenerTemplate> _ListenerTemplates =
            new ObservableCollection<IListenerTemplate>();
        
        public ObservableCollection<IListenerTemplate> ListenerTemplates
        {
            get{return _ListenerTemplates;}
        }

        protected void AddIListenerTemplate(string name, IListenerTemplate template)
        {
            _ListenerTemplatesByName.Add(name, template);
            _ListenerTemplates.Add(template);
        }

        /// <summary>
        /// Create a collection watch based on a expression
        /// </summary>
        /// <typeparam name="TItem">The type of the item in the enumerable property</typeparam>
        /// <param name="property">An property expression</param>
        /// <returns>A instance of CollectionListenerTemplate</returns>
        public CollectionListenerTemplate<TItem, TSource> OnCollectionChanged<TItem>(
            Expression<Func<TSource, IEnumerable<TItem>>> property)
        {
            CollectionListenerTemplate<TItem, TSource> listener =
                GetListener<CollectionListenerTemplate<TItem, TSource>, 
                    IEnumerable<TItem>>(property,
                        () => new CollectionListenerTemplate<TItem, TSource>(NotifyPropertyChangedBase.GetPropertyName<TSource, IEnumerable<TItem>>(property), this));
            return listener;
        }

        protected T GetListener<T, TProperty>(Expression<Func<TSource, TProperty>> name, Func<T> createListener) where T : IListenerTemplate
        {
            return GetListener<T>(NotifyPropertyChangedBase.GetPropertyName<TSource, TProperty>(name), createListener);
        }

        protected T GetListener<T>(string name, Func<T> createListener) where T : IListenerTemplate
        {
            IListenerTemplate template;
            string key = typeof(T).FullName + ":" + name;
            
            if (!_ListenerTemplatesByName.TryGetValue(key, out template))
            {
                template = createListener();
                AddIListenerTemplate(key, template);
            }

            return (T)template;
        }

        #endregion

        /// <summary>
        /// Execute and return the ISubscriber.
        /// </summary>
        /// <param name="source">The source of these binding.</param>
        /// <returns>A subscriber that is subscriber. Convert it to a <see cref="Bind&lt;TSource&gt;"/>.</returns>
        public Bind<TSource> Bind(TSource source)
        {
            ISubscription subscriber = this.Listen(source);
            subscriber.Subscribe();
            return (Bind<TSource>)subscriber;
        }
        
        /// <summary>
        /// Create a subscriber.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public ISubscription Listen(object obj)
        {
            return new Bind<TSource>(this, (TSource)obj);
        }

    }
    /// <summary>
    /// Represent a two way bindings
    /// between two object with a syntax separated in multiple call.
    /// </summary>
    /// <typeparam name="TSource">The source type</typeparam>
    /// <typeparam name="TTarget">The target type</typeparam>
    public class Binder<TSource, TTarget>
        : Binder<TSource>, ISynchronizerTemplate
    {

        #region methods to provide syntax
        /// <summary>
        /// Create a collection watch based on a expression
        /// </summary>
        /// <typeparam name="TItem">The type of the item in the enumerable property</typeparam>
        /// <param name="collection">An property expression</param>
        /// <returns>A instance of CollectionListenerTemplate</returns>
        public CollectionListenerTemplate<TItem, TSource, TTarget> OnCollectionChanged<TItem>(
            Expression<Func<TSource, IEnumerable<TItem>>> collection)
        {
            return OnCollectionChanged<TItem>(NotifyPropertyChangedBase.GetPropertyName<TSource, IEnumerable<TItem>>(collection));
        }

        public CollectionListenerTemplate<TItem, TSource, TTarget> OnCollectionChanged<TItem>(
            string collection)
        {
            return GetListener<CollectionListenerTemplate<TItem, TSource, TTarget>>(collection, 
                () => new CollectionListenerTemplate<TItem, TSource, TTarget>(collection, this));
        }

        /// <summary>
        /// Create a property watch based on a expression
        /// </summary>
        /// <typeparam name="TProperty">The type of the property</typeparam>
        /// <param name="property">A expression that safely designe a property</param>
        /// <returns>A new instance of PropertyChangedTemplate</returns>
        public PropertyChangedTemplate<TSource, TTarget, TProperty> OnPropertyChanged<TProperty>(Expression<Func<TSource, TProperty>> property)
        {
            return OnPropertyChanged<TProperty>(NotifyPropertyChangedBase.GetPropertyName<TSource, TProperty>(property));
        }

        /// <summary>
        /// Create a property watch on the property <paramref name="property"/>
        /// </summary>
        /// <typeparam name="TProperty">The type of the property</typeparam>
        /// <param name="property">The name of the property</param>
        /// <returns>A new instance of PropertyChangedTemplate</returns>
        public PropertyChangedTemplate<TSource, TTarget, TProperty> OnPropertyChanged<TProperty>(string property)
        {
            PropertyChangedTemplate<TSource, TTarget, TProperty> listener = 
                GetListener<PropertyChangedTemplate<TSource, TTarget, TProperty>>(property,
                    () => new PropertyChangedTemplate<TSource, TTarget, TProperty>(property, this));
            return listener;
        }

        private Binder<TTarget, TSource> _ReverseBinder;
        public Binder<TTarget, TSource> ReverseTargetAndSource()
        {
            if (_ReverseBinder == null)
            {
                _ReverseBinder = new Binder<TTarget, TSource>();
                this.ListenerTemplates.Add(
                            new ReverseTargetAndSourceSynchronizerTemplate(_ReverseBinder));

                _ReverseBinder._ReverseBinder = this;
            }

            return _ReverseBinder;
        }

        #endregion

        /// <summary>
        /// Execute and return the ISubscriber.
        /// </summary>
        /// <param name="source">The source of these binding.</param>
        /// <param name="target">The target of these bindings.</param>
        /// <returns>A subscriber that is subscriber. Convert it to a <see cref="Bind&lt;TSource, TTarget&gt;"/>.</returns>
        public Bind<TSource, TTarget> Bind(TSource source, TTarget target)
        {
            ISubscription subscriber = this.Listen(source, target);
            subscriber.Subscribe();
            return (Bind<TSource, TTarget>)subscriber;
        }

        /// <summary>
        /// Create a subscriber.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public ISubscription Listen(object source, object target)
        {
            return new Bind<TSource, TTarget>(
                this, (TSource)source, (TTarget)target);
        }
    }

    public class ReverseTargetAndSourceSynchronizerTemplate : ISynchronizerTemplate
    {
        private readonly ISynchronizerTemplate _InnerSynchronizer;
        public ISynchronizerTemplate InnerSynchronizer
        {
            get { return _InnerSynchronizer; }
        }
        public ReverseTargetAndSourceSynchronizerTemplate(ISynchronizerTemplate inner)
        {
            _InnerSynchronizer = inner;
        }
        #region ISynchronizerTemplate Membres

        public ISubscription Listen(object source, object target)
        {
            return _InnerSynchronizer.Listen(target, source);
        }
        #endregion

        public ISubscription Listen(object obj)
        {
            return _InnerSynchronizer.Listen(obj);
        }
    }
}
