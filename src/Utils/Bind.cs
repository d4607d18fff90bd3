using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace LanviVex.Utils
{
    /// <summary>
    /// The running bindings of a <see cref="Binder&lt;TSource&gt;"/> on one source:
    /// a subscription for each of its templates.
    /// </summary>
    /// <typeparam name="TSource">The source type.</typeparam>
    public class Bind<TSource> : ISubscription, ICollectionChangedListener
    {
        #region variables
        private readonly Binder<TSource> _Binder;
        private readonly List<ISubscription> _Children = new List<ISubscription>();
        private readonly ScopedExtensionRepository _ExtensionRepository = new ScopedExtensionRepository();
        private bool _HasSubscribed;
        #endregion

        public Bind(Binder<TSource> binder, TSource source)
        {
            _Binder = binder;
            _Source = source;
        }

        private readonly TSource _Source;
        /// <summary>
        /// The source of these bindings.
        /// </summary>
        public TSource Source
        {
            get { return _Source; }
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
        /// Subscribe a child for each template of the binder,
        /// and for each template added to it later.
        /// </summary>
        public void Subscribe()
        {
            if (_HasSubscribed)
            {
                return;
            }
            _HasSubscribed = true;

            foreach (IListenerTemplate template in _Binder.ListenerTemplates)
            {
                AddChild(template);
            }
            _Binder.ListenerTemplates.CollectionChanged += OnCollectionChanged;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            _Binder.ListenerTemplates.CollectionChanged -= OnCollectionChanged;
            foreach (ISubscription child in _Children)
            {
                child.Dispose();
            }
            _Children.Clear();
            _HasSubscribed = false;
        }
        #endregion

        #region ICollectionChangedListener Members
        /// <inheritdoc/>
        public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (IListenerTemplate template in e.NewItems)
                {
                    AddChild(template);
                }
            }
        }
        #endregion

        /// <summary>
        /// Create the subscription of <paramref name="template"/>.
        /// </summary>
        protected virtual ISubscription Listen(IListenerTemplate template)
        {
            return template.Listen(_Source);
        }

        private void AddChild(IListenerTemplate template)
        {
            ISubscription child = Listen(template);
            child.ExtensionRepository.ParentScope = _ExtensionRepository;
            _Children.Add(child);
            child.Subscribe();
        }
    }

    /// <summary>
    /// The running bindings of a <see cref="Binder&lt;TSource, TTarget&gt;"/>
    /// between one source and one target.
    /// </summary>
    /// <typeparam name="TSource">The source type.</typeparam>
    /// <typeparam name="TTarget">The target type.</typeparam>
    public class Bind<TSource, TTarget> : Bind<TSource>
    {
        private readonly TTarget _Target;

        public Bind(Binder<TSource, TTarget> binder, TSource source, TTarget target)
            : base(binder, source)
        {
            _Target = target;
        }

        /// <inheritdoc/>
        protected override ISubscription Listen(IListenerTemplate template)
        {
            ISynchronizerTemplate synchronizer = template as ISynchronizerTemplate;
            if (synchronizer != null)
            {
                return synchronizer.Listen(Source, _Target);
            }
            return base.Listen(template);
        }
    }
}
