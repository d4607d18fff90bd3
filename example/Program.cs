/*
 * Runs a small demo that keeps two Contact objects in step through a Binder and prints both after
 * each change. Name is copied from model to view and from view back to model. Tags is mirrored
 * from model to view, with each view tag made from its model tag by prefixing "#". The using block
 * ends the bindings, so changes made after it would no longer be copied.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using LanviVex;
using LanviVex.Utils;

namespace Example
{
    public class Contact : NotifyPropertyChangedBase
    {
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged(() => Name); }
        }

        private readonly ObservableCollection<string> _Tags = new ObservableCollection<string>();
        public ObservableCollection<string> Tags
        {
            get { return _Tags; }
        }
    }

    public static class Program
    {
        public static void Main()
        {
            Contact model = new Contact { Name = "Ada" };
            Contact view = new Contact();

            Binder<Contact, Contact> binder = new Binder<Contact, Contact>();
            // A model value written into view.Name is read back by the reverse binding as a value
            // it already holds, and Subscription raises only when a value differs from the last
            // one it saw, so the copy does not bounce forever.
            binder.OnPropertyChanged(c => c.Name);
            binder.ReverseTargetAndSource().OnPropertyChanged(c => c.Name);
            // The template is added before Bind, so it is picked up by the loop in Bind.Subscribe
            // rather than by its CollectionChanged handler.
            binder.ListenerTemplates.Add(
                new CollectionListenerTemplate<string, string, Contact, Contact>("Tags", "Tags", binder)
                    .CreateTargetItem(tag => "#" + tag));

            using (binder.Bind(model, view))
            {
                Print("bound", model, view);
                model.Name = "Grace";
                Print("model.Name = Grace", model, view);
                view.Name = "Linus";
                Print("view.Name = Linus", model, view);
                model.Tags.Add("math");
                // Inserting at index 0 shows whether the view keeps the model's order rather than
                // the order of arrival.
                model.Tags.Insert(0, "code");
                Print("tags added", model, view);
                model.Tags.Remove("math");
                Print("tag removed", model, view);
            }
        }

        private static void Print(string step, Contact model, Contact view)
        {
            // The format item {0,-20} left-aligns the step name in 20 characters, so the model and
            // view columns line up.
            Console.WriteLine("{0,-20} model: {1} [{2}]   view: {3} [{4}]", step,
                model.Name, string.Join(", ", model.Tags.ToArray()),
                view.Name, string.Join(", ", view.Tags.ToArray()));
        }
    }
}
