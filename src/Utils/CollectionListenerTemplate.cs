using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Collections;
using System.Collections.Specialized;
using System.Linq.Expressions;

namespace LanviVex.Utils
{
    /// <summary>
    /// Watch the items that come and go in a collection property of each
    /// source it listens to, and run the actions given through
    /// <see cref="OnAdd"/> and <see cref="OnRemove"/>.
    /// </summary>
    /// <typeparam name="TItem">The type of the items.</typeparam>
    /// <typeparam name="TSource">The source type.</typeparam>
    public class CollectionListenerTemplate<TItem, TSource>
        : NotifyPropertyChangedBase, IListenerTemplate
    {
        private readonly string _Collection;
        /// <summary>
        /// The name of the collection property on the source.
        /// </summary>
        public string Collection
        {
            get { return _Collection; }
        }

        private readonly Binder<TSource> _Binder;
        /// <summary>
        /// The binder that holds this template.
        /// </summary>
        public Binder<TSource> Binder
        {
            get { return _Binder; }
        }

        private readonly List<Action<CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs>> _OnAddActions
            = new List<Action<CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs>>();
        private readonly List<Action<CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs>> _OnRemoveActions
            = new List<Action<CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs>>();

        public CollectionListenerTemplate(string collection, Binder<TSource> binder = null)
        {
            _Collection = collection;
            _Binder = binder;
        }

        #region fluent methods
        /// <summary>
        /// Add an action run for each item added to the collection.
        /// </summary>
        public CollectionListenerTemplate<TItem, TSource> OnAdd(Action<CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs> action)
        {
            _OnAddActions.Add(action);
            return this;
        }

        /// <summary>
        /// Add an action run for each item removed from the collection.
        /// </summary>
        public CollectionListenerTemplate<TItem, TSource> OnRemove(Action<CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs> action)
        {
            _OnRemoveActions.Add(action);
            return this;
        }
        #endregion

        /// <summary>
        /// Create a subscription on <paramref name="obj"/>, not yet subscribed.
        /// </summary>
        public ISubscription Listen(object obj)
        {
            return new CollectionListenerSubscription(this, (TSource)obj);
        }

        /// <summary>
        /// Follow the collection of one source, and the collections that replace it.
        /// </summary>
        public class CollectionListenerSubscription
            : ISubscription, IPropertyChangedListener, ICollectionChangedListener
        {
            #region variables
            private readonly TSource _Source;
            private readonly List<TItem> _Items = new List<TItem>();
            private readonly List<ISubscription> _Children = new List<ISubscription>();
            private readonly ScopedExtensionRepository _ExtensionRepository = new ScopedExtensionRepository();
            private INotifyCollectionChanged _Observed;
            private bool _HasSubscribed;
            #endregion

            public CollectionListenerSubscription(CollectionListenerTemplate<TItem, TSource> template, TSource source)
            {
                _Template = template;
                _Source = source;
            }

            private readonly CollectionListenerTemplate<TItem, TSource> _Template;
            /// <summary>
            /// Get the template that created these subscription.
            /// </summary>
            public CollectionListenerTemplate<TItem, TSource> Template
            {
                get { return _Template; }
            }

            /// <summary>
            /// The collection that the source holds now.
            /// </summary>
            public IEnumerable<TItem> Collection
            {
                get
                {
                    return (IEnumerable<TItem>)typeof(TSource).GetProperty(_Template.Collection)
                                                              .GetValue(_Source, null);
                }
            }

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
            /// Listen to the source and its collection, and add the items already there.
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
                AddCollection();
            }

            /// <inheritdoc/>
            public void Dispose()
            {
                DisposeCore();
            }
            #endregion

            /// <summary>
            /// Keep <paramref name="child"/> in the scope of this subscription until it is disposed.
            /// </summary>
            public void AddChildSubscription(ISubscription child)
            {
                child.ExtensionRepository.ParentScope = _ExtensionRepository;
                _Children.Add(child);
                if (_HasSubscribed)
                {
                    child.Subscribe();
                }
            }

            /// <inheritdoc/>
            public void SourcePropertyChanged(object sender, PropertyChangedEventArgs args)
            {
                if (args.PropertyName == _Template.Collection)
                {
                    RemoveCollection();
                    AddCollection();
                }
            }

            /// <inheritdoc/>
            public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    RemoveCollection();
                    AddCollection();
                    return;
                }

                if (e.OldItems != null)
                {
                    foreach (TItem item in e.OldItems)
                    {
                        RemoveItem(item);
                    }
                }
                if (e.NewItems != null)
                {
                    int index = e.NewStartingIndex;
                    foreach (TItem item in e.NewItems)
                    {
                        AddItem(item, index);
                        index++;
                    }
                }
            }

            private void AddCollection()
            {
                IEnumerable<TItem> collection = Collection;
                _Observed = collection as INotifyCollectionChanged;
                if (_Observed != null)
                {
                    _Observed.CollectionChanged += OnCollectionChanged;
                }

                int index = 0;
                foreach (TItem item in collection)
                {
                    AddItem(item, index);
                    index++;
                }
            }

            private void RemoveCollection()
            {
                if (_Observed != null)
                {
                    _Observed.CollectionChanged -= OnCollectionChanged;
                }
                foreach (TItem item in _Items.ToArray())
                {
                    RemoveItem(item);
                }
            }

            /// <summary>
            /// Called when <paramref name="item"/> comes at <paramref name="index"/>.
            /// </summary>
            protected virtual void AddItem(TItem item, int index)
            {
                _Items.Add(item);
                CollectionListenerSubscriptionEventArgs args = CreateArgs(item);
                foreach (Action<CollectionListenerSubscriptionEventArgs> action in _Template._OnAddActions.ToArray())
                {
                    action(args);
                }
            }

            /// <summary>
            /// Called when <paramref name="item"/> leaves the collection.
            /// </summary>
            protected virtual void RemoveItem(TItem item)
            {
                _Items.Remove(item);
                CollectionListenerSubscriptionEventArgs args = CreateArgs(item);
                foreach (Action<CollectionListenerSubscriptionEventArgs> action in _Template._OnRemoveActions.ToArray())
                {
                    action(args);
                }
            }

            /// <summary>
            /// Create the args given to the actions for <paramref name="item"/>.
            /// </summary>
            protected virtual CollectionListenerSubscriptionEventArgs CreateArgs(TItem item)
            {
                return new CollectionListenerSubscriptionEventArgs(this, item);
            }

            /// <summary>
            /// Stop listening and dispose the child subscriptions.
            /// </summary>
            protected virtual void DisposeCore()
            {
                INotifyPropertyChanged notifier = _Source as INotifyPropertyChanged;
                if (notifier != null)
                {
                    notifier.PropertyChanged -= SourcePropertyChanged;
                }
                if (_Observed != null)
                {
                    _Observed.CollectionChanged -= OnCollectionChanged;
                }
                foreach (ISubscription child in _Children)
                {
                    child.Dispose();
                }
                _Children.Clear();
                _HasSubscribed = false;
            }

            /// <summary>
            /// Event args of <see cref="CollectionListenerSubscription"/>.
            /// </summary>
            public class CollectionListenerSubscriptionEventArgs : EventArgs
            {
                public CollectionListenerSubscriptionEventArgs(CollectionListenerSubscription subscription, TItem item)
                {
                    _Subscription = subscription;
                    _Item = item;
                }

                private readonly CollectionListenerSubscription _Subscription;
                /// <summary>
                /// Get the subscription that create these event args.
                /// </summary>
                public CollectionListenerSubscription Subscription
                {
                    get { return _Subscription; }
                }

                private readonly TItem _Item;
                /// <summary>
                /// Get the item in the collection.
                /// </summary>
                public TItem Item
                {
                    get { return _Item; }
                }
            }
        }
    }

    /// <summary>
    /// A <see cref="CollectionListenerTemplate&lt;TItem, TSource&gt;"/> that
    /// can listen to a source and a target.
    /// </summary>
    public class CollectionListenerTemplate<TItem, TSource, TTarget>
        : CollectionListenerTemplate<TItem, TSource>, ISynchronizerTemplate
    {
        public CollectionListenerTemplate(string collection, Binder<TSource, TTarget> binder = null)
            : base(collection, binder)
        {
        }

        /// <summary>
        /// Create a subscription on <paramref name="source"/> and <paramref name="target"/>.
        /// </summary>
        public ISubscription Listen(TSource source, TTarget target)
        {
            return OnListenCore(source, target);
        }

        /// <inheritdoc/>
        public ISubscription Listen(object source, object target)
        {
            return OnListenCore(source, target);
        }

        /// <summary>
        /// Create the subscription; by default it watches the source alone.
        /// </summary>
        protected virtual ISubscription OnListenCore(object source, object target)
        {
            return Listen(source);
        }
    }

    /// <summary>
    /// <para>This class allow you to watch the changes of a collection
    /// on a source class and copy them onto a target collection of the
    /// target class.</para>
    /// 
    /// <para>To achieve you listener subscribe on PropertyChanged event,
    /// this methods is known to have his flaws when you have a lot of 
    /// of informations but only this methods is usable for the moment.</para>
    /// </summary>
    public class CollectionListenerTemplate<TItem, TTargetItem, TSource, TTarget>
        : CollectionListenerTemplate<TItem, TSource, TTarget>
    {
        #region properties
        private Func<TItem, TTargetItem> _CreateTarget;
        public Func<TItem, TTargetItem> CreateTarget
        {
            get { return _CreateTarget; }
            private set
            {
                if (value != _CreateTarget)
                {
                    _CreateTarget = value;
                    OnPropertyChanged(() => CreateTarget);
                }
            }
        }

        private readonly string _TargetCollection;
        /// <summary>
        /// The name of the collection property on the target.
        /// </summary>
        public string TargetCollection
        {
            get { return _TargetCollection; }
        }

        #endregion

        #region variables
        private List<Action<CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs>> _OnAddActions
            = new List<Action<CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs>>();
        private List<Action<CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs>> _OnRemoveActions
            = new List<Action<CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs>>();
        #endregion // variables

        #region ctors
        public CollectionListenerTemplate(string sourceCollection, string targetCollection, Binder<TSource, TTarget> binder = null)
            : base(sourceCollection, binder)
        {
            _TargetCollection = targetCollection;
            _CreateTarget = (s) => default(TTargetItem);
        }
        #endregion

        #region fluent methods
        public CollectionListenerTemplate<TItem, TTargetItem, TSource, TTarget> CreateTargetItem(Func<TItem, TTargetItem> create)
        {
            CreateTarget = create;
            return this;
        }
        /// <inheritdoc/>
        public new CollectionListenerTemplate<TItem, TTargetItem, TSource, TTarget> OnAdd(Action<CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs> action)
        {
            base.OnAdd(i =>
            {
                CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs args = (CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs)i;
                action(args);
            });

            return this;
        }
        /// <inheritdoc/>
        public new CollectionListenerTemplate<TItem, TTargetItem, TSource, TTarget> OnRemove(Action<CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs> action)
        {
            base.OnRemove(i =>
            {
                CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs args = (CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs)i;
                action(args);
            });

            return this;
        }
        #endregion

        /// <summary>
        /// This methods allow you to subscribe a binding.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public new CollectionListenerSubscription Listen(TSource source, TTarget target)
        {
            return new CollectionListenerSubscription(this, source, target);
        }

        /// <inheritdoc/>
        protected override ISubscription OnListenCore(object source, object target)
        {
            // this methods break the DRY priciple, i know
            return this.Listen((TSource)source, (TTarget)target);
        }

        /// <summary>
        /// <para>This class store every parameters that you give to the FluentCollectionListener
        /// and watch the PropertyChanged event of the source to transform and relay the event to
        /// the target collection.</para>
        /// 
        /// <para>Normaly you get this class from this method : <see cref="CollectionListenerTemplate&lt;TItem, TSource, TTarget&gt;.Listen(TSource, TTarget)"/></para>
        /// </summary>
        public new class CollectionListenerSubscription : CollectionListenerTemplate<TItem, TSource>.CollectionListenerSubscription
        {
            /// <summary>
            /// Simple constructor for these class.
            /// </summary>
            /// <param name="template">The template for these subscription.</param>
            /// <param name="source">The source of these subscription.</param>
            /// <param name="target">The target of these subscription.</param>
            public CollectionListenerSubscription(CollectionListenerTemplate<TItem, TTargetItem, TSource, TTarget> template, TSource source, TTarget target)
                : base(template, source)
            {
                _Target = target;


                ExtensionRepository.SetExtension(_MappingExtension);

                Template.PropertyChanged += Template_PropertyChanged;
                
                Subscribe();
             }

            /// <summary>
            /// Handle what's happen when a property of the template is changing.
            /// So when you override one of the property of the template.
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void Template_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == NotifyPropertyChangedBase.GetPropertyName<Func<TItem, TTargetItem>>(() => Template.CreateTarget))
                {
                    int index = 0;
                    foreach (TItem item in Collection)
                    {
                        RemoveItem(item);
                    }
                    
                    foreach (TItem item in Collection)
                    {
                        AddItem(item, index);
                        index++;
                    }
                }
            }

            /// <summary>
            /// Old fashioned destructor.
            /// </summary>
            protected override void DisposeCore()
            {
                base.DisposeCore();

                Template.PropertyChanged -= Template_PropertyChanged;
            }
            
            public Binder<TNewSource, TNewTarget> CreateChildBinder<TNewSource, TNewTarget>(
                TNewSource source, TNewTarget target)
                where TNewSource : INotifyPropertyChanged
            {
                Binder<TNewSource, TNewTarget> binder = new Binder<TNewSource, TNewTarget>();

                this.AddChildSubscription(
                        binder.Listen(source, target));

                return binder;
            }

            /// <summary>
            /// Get the template that created these subscription.
            /// </summary>
            public new CollectionListenerTemplate<TItem, TTargetItem, TSource, TTarget> Template
            {
                get
                {
                    return (CollectionListenerTemplate<TItem, TTargetItem, TSource, TTarget>)
                        base.Template;
                }
            }

            private SourceTargetMapping<TItem, TTargetItem> _MappingExtension = new SourceTargetMapping<TItem, TTargetItem>();

            private Dictionary<TItem, TTargetItem> _ItemTargetItemMapping = new Dictionary<TItem, TTargetItem>();

            private readonly TTarget _Target;
            /// <summary>
            /// Get the object where the TargetCollection will be searched.
            /// </summary>
            public TTarget Target
            {
                get { return _Target; }
            }

            public IList TargetCollection
            {
                get
                {
                    return (IList)typeof(TTarget).GetProperty(Template.TargetCollection)
                                                 .GetValue(_Target, null);
                }
            }

            #region Holder Operations

            private void AddMapping(TItem item, TTargetItem targetItem, int itemIndex)
            {
                if (!_ItemTargetItemMapping.ContainsKey(item))
                {
                    _ItemTargetItemMapping.Add(item, targetItem);
                    _MappingExtension.AddMapping(item, targetItem);
                }
                
                // concurrent protection
                if (itemIndex > TargetCollection.Count)
                {
                    itemIndex = TargetCollection.Count;
                }
                
                TargetCollection.Insert(itemIndex, targetItem);
            }

            private void RemoveMapping(TItem item)
            {
                TTargetItem target;
                if (TryGetTarget(item, out target))
                {
                    IList targetCollection = TargetCollection;
                    targetCollection.Remove(target);
                    if (targetCollection.Contains(target))
                    {
                        return;
                    }
                    _MappingExtension.RemoveMapping(item);
                    _ItemTargetItemMapping.Remove(item);
                }
            }

            private bool TryGetTarget(TItem item, out TTargetItem target)
            {
                return _ItemTargetItemMapping.TryGetValue(item, out target);
            }

            #endregion

            /// <inheritdoc />
            protected override void AddItem(TItem item, int index)
            {
                TTargetItem targetItem;
                if (!TryGetTarget(item, out targetItem))
                {
                    targetItem = this.Template._CreateTarget.Invoke(item);
                }

                if (!Utils<TTargetItem>.AreEqual(targetItem, default(TTargetItem)))
                {
                    AddMapping(item, targetItem, index);
                }

                base.AddItem(item, index);
            }

            /// <inheritdoc />
            protected override void RemoveItem(TItem item)
            {
                RemoveMapping(item);
                base.RemoveItem(item);
            }

            protected override CollectionListenerTemplate<TItem, TSource>.CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs CreateArgs(TItem item)
            {
                TTargetItem target;

                if (!TryGetTarget(item, out target))
                {
                    target = default(TTargetItem);
                }

                return new CollectionListenerSubscriptionEventArgs(this, item, target);
            }

            /// <summary>
            /// Event args of <see cref="CollectionListenerSubscription"/>.
            /// </summary>
            public new class CollectionListenerSubscriptionEventArgs : CollectionListenerTemplate<TItem, TSource>.CollectionListenerSubscription.CollectionListenerSubscriptionEventArgs
            {
                /// <summary>
                /// Default ctor for args.
                /// </summary>
                /// <param name="subscription">The subscription which create this event args.</param>
                /// <param name="item">The item in the collection</param>
                /// <param name="targetItem">The target item that correspond to item.</param>
                public CollectionListenerSubscriptionEventArgs(CollectionListenerTemplate<TItem, TTargetItem, TSource, TTarget>.CollectionListenerSubscription subscription,
                    TItem item, TTargetItem targetItem)
                    : base(subscription, item)
                {
                    _TargetItem = targetItem;
                }

                private readonly TTargetItem _TargetItem;
                /// <summary>
                /// Get the target item.
                /// </summary>
                public TTargetItem TargetItem
                {
                    get { return _TargetItem; }
                }

                /// <summary>
                /// Get the subscription that create these event args.
                /// </summary>
                public new CollectionListenerTemplate<TItem, TTargetItem, TSource, TTarget>.CollectionListenerSubscription Subscription
                {
                    get
                    {
                        return (CollectionListenerTemplate<TItem, TTargetItem, TSource, TTarget>.CollectionListenerSubscription)
                            base.Subscription;
                    }
                }


            }
        }
    }
}
