/*
 * Exercises Binder and the listener templates with a Model and a View that raise PropertyChanged
 * from their setters. The tests check one-sided watching, copying a property both ways between two
 * objects, and mirroring a collection of child objects into a target collection. Model.Items can
 * be replaced, while View.Items cannot, so one test can check that a binding follows a replaced
 * source collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LanviVex.Utils;
using Xunit;

namespace LanviVex.UnitTests
{
    public class Model : NotifyPropertyChangedBase
    {
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged(() => Name); }
        }

        private ObservableCollection<Model> _Items = new ObservableCollection<Model>();
        public ObservableCollection<Model> Items
        {
            get { return _Items; }
            set { _Items = value; OnPropertyChanged(() => Items); }
        }
    }

    public class View : NotifyPropertyChangedBase
    {
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged(() => Name); }
        }

        private readonly ObservableCollection<View> _Items = new ObservableCollection<View>();
        public ObservableCollection<View> Items
        {
            get { return _Items; }
        }
    }

    public class BinderTests
    {
        private static string Names(IEnumerable<View> views)
        {
            return string.Join(",", views.Select(v => v.Name).ToArray());
        }

        [Fact]
        public void WatchesOnePropertyAndOneCollectionUntilDisposed()
        {
            Model model = new Model { Name = "a" };
            Model item = new Model();
            List<string> seen = new List<string>();
            Binder<Model> binder = new Binder<Model>();
            // Subscribing reads the current value with a default old value of null, so the first
            // entry expected is ">a".
            binder.OnPropertyChanged(m => m.Name).Do((s, newValue, oldValue) => seen.Add(oldValue + ">" + newValue));
            binder.OnCollectionChanged(m => m.Items)
                .OnAdd(e => seen.Add("+" + e.Item.Name))
                .OnRemove(e => seen.Add("-" + e.Item.Name));

            Bind<Model> bind = binder.Bind(model);
            model.Name = "b";
            // Setting the same value again adds nothing, because Subscription compares the new
            // value with the stored one before raising.
            model.Name = "b";
            // The name is set before Add, so the add handler sees "i"; the item itself is not
            // watched.
            item.Name = "i";
            model.Items.Add(item);
            model.Items.Remove(item);
            bind.Dispose();
            // After Dispose neither this change nor the Add below may reach the handlers.
            model.Name = "c";
            model.Items.Add(item);

            Assert.Equal(new[] { ">a", "a>b", "+i", "-i" }, seen);
        }

        [Fact]
        public void KeepsTwoObjectsInStepBothWays()
        {
            Model model = new Model { Name = "a" };
            View view = new View();
            Binder<Model, View> binder = new Binder<Model, View>();
            binder.OnPropertyChanged(m => m.Name);
            binder.ReverseTargetAndSource().OnPropertyChanged(v => v.Name);

            Bind<Model, View> bind = binder.Bind(model, view);
            // The view takes the model's value as soon as the objects are bound, without any
            // change being made.
            Assert.Equal("a", view.Name);
            model.Name = "b";
            Assert.Equal("b", view.Name);
            // The reverse binding copies the view's change back into the model.
            view.Name = "c";
            Assert.Equal("c", model.Name);

            bind.Dispose();
            model.Name = "d";
            Assert.Equal("c", view.Name);
        }

        [Fact]
        public void MirrorsASourceCollectionIntoTheTargetCollection()
        {
            Model model = new Model();
            model.Items.Add(new Model { Name = "a" });
            model.Items.Add(new Model { Name = "b" });
            View view = new View();
            Binder<Model, View> binder = new Binder<Model, View>();
            // Each model item gets a fresh View, and the add handler binds that pair's Name
            // through a child binder, so later renames of an item reach its view.
            CollectionListenerTemplate<Model, View, Model, View> template =
                new CollectionListenerTemplate<Model, View, Model, View>("Items", "Items", binder)
                    .CreateTargetItem(m => new View())
                    .OnAdd(e => e.Subscription.CreateChildBinder(e.Item, e.TargetItem).OnPropertyChanged(m => m.Name));
            binder.ListenerTemplates.Add(template);

            Bind<Model, View> bind = binder.Bind(model, view);
            Assert.Equal("a,b", Names(view.Items));
            model.Items.Add(new Model { Name = "c" });
            model.Items.Insert(0, new Model { Name = "z" });
            // Trace: after the add the list is a,b,c; the insert gives z,a,b,c; removing index 1
            // drops a and leaves z,b,c.
            model.Items.RemoveAt(1);
            Assert.Equal("z,b,c", Names(view.Items));
            model.Items[1].Name = "bb";
            Assert.Equal("z,bb,c", Names(view.Items));
            // The test reads the source-to-target mapping back from the Bind's extension
            // repository and expects it to pair the third model item with the third view.
            SourceTargetMapping<Model, View> mapping = bind.ExtensionRepository.GetExtension<SourceTargetMapping<Model, View>>();
            Assert.Same(view.Items[2], mapping.GetTarget(model.Items[2]));

            model.Items.Clear();
            model.Items.Add(new Model { Name = "q" });
            Assert.Equal("q", Names(view.Items));
            ObservableCollection<Model> old = model.Items;
            // The setter raises Items, so the binding is expected to follow the new collection and
            // ignore later changes to the old one.
            model.Items = new ObservableCollection<Model> { new Model { Name = "r" }, new Model { Name = "s" } };
            old.Add(new Model { Name = "old" });
            Assert.Equal("r,s", Names(view.Items));
            View first = view.Items[0];
            // Changing the factory is expected to rebuild every target item, yet the names still
            // read r,s because the child binders copy each Name over "new".
            template.CreateTargetItem(m => new View { Name = "new" });
            Assert.NotSame(first, view.Items[0]);
            Assert.Equal("r,s", Names(view.Items));
            // The same model object added twice is expected to get two target entries, and
            // removing index 0 removes only the first.
            model.Items.Add(model.Items[0]);
            Assert.Equal("r,s,r", Names(view.Items));
            model.Items.RemoveAt(0);
            Assert.Equal("s,r", Names(view.Items));

            bind.Dispose();
            model.Items.Add(new Model { Name = "t" });
            model.Items[0].Name = "x";
            Assert.Equal("s,r", Names(view.Items));
        }

        [Fact]
        public void ATemplateAloneFollowsMovesAndReplacements()
        {
            Model model = new Model();
            model.Items.Add(new Model { Name = "a" });
            model.Items.Add(new Model { Name = "b" });
            View view = new View();
            CollectionListenerTemplate<Model, View, Model, View> template =
                new CollectionListenerTemplate<Model, View, Model, View>("Items", "Items")
                    .CreateTargetItem(m => new View { Name = m.Name });

            // A template used without a binder is driven directly through Listen; here the names
            // come only from the factory.
            template.Listen(model, view);
            // Trace: Move gives b,a; replacing index 0 swaps b for c, giving c,a.
            model.Items.Move(0, 1);
            model.Items[0] = new Model { Name = "c" };

            Assert.Equal("c,a", Names(view.Items));
        }
    }
}
