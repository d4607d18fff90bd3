/*
 * Tests NotifyPropertyChangedBase: that declared dependencies make one change raise
 * PropertyChanged for dependent properties in a chain, and that GetPropertyName reads a name from
 * member expressions and throws NotImplementedException for any other body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace LanviVex.UnitTests
{
    public class NotifyPropertyChangedBaseTests
    {
        private class Chained : NotifyPropertyChangedBase
        {
            public Chained()
            {
                // B and C never raise anything themselves; they can only be reported through these
                // two dependencies, A to B and B to C.
                AddDependency(() => A, () => B);
                AddDependency(() => B, () => C);
            }

            private string _A;
            public string A
            {
                get { return _A; }
                set { _A = value; OnPropertyChanged(() => A); }
            }
            public int B { get { return 0; } }
            public int C { get { return 0; } }
        }

        [Fact]
        public void ChangeOfASetsOffBThenC()
        {
            Chained chained = new Chained();
            List<string> names = new List<string>();
            chained.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            chained.A = "x";

            // The names are sorted before comparing, so only which names are raised is checked,
            // not the order they arrive in.
            Assert.Equal(new[] { "A", "B", "C" }, names.OrderBy(n => n));
        }

        [Fact]
        public void GetPropertyNameTakesMembersAndValueTypesAndRefusesOtherBodies()
        {
            Chained chained = new Chained();
            int a = 1, b = 2;

            Assert.Equal("A", NotifyPropertyChangedBase.GetPropertyName(() => chained.A));
            // B is an int returned as object, so the lambda body wraps the member access in a
            // conversion.
            Assert.Equal("B", NotifyPropertyChangedBase.GetPropertyName<object>(() => chained.B));
            Assert.Equal("C", NotifyPropertyChangedBase.GetPropertyName<Chained, object>(x => x.C));
            // a + b is not a member access, so no property name can be read from it.
            Assert.Throws<NotImplementedException>(() => NotifyPropertyChangedBase.GetPropertyName(() => a + b));
            Assert.Throws<NotImplementedException>(() => NotifyPropertyChangedBase.GetPropertyName<object>(() => a + b));
            Assert.Throws<NotImplementedException>(() => NotifyPropertyChangedBase.GetPropertyName<Chained, object>(x => a + b));
        }
    }
}
