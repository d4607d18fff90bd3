/*
 * Checks a chain of repositories where a lookup falls back through the parents and a write is
 * placed according to which ancestors already hold that type. Also checks that missing types and a
 * second write of one type are refused.
 */
using System;
using System.Collections.Generic;
using LanviVex.Utils;
using Xunit;

namespace LanviVex.UnitTests
{
    public class ScopedExtensionRepositoryTests
    {
        [Fact]
        public void LookupGoesThroughParentsAndWritesStopAtTheFirstAncestorThatHasTheType()
        {
            ScopedExtensionRepository root = new ScopedExtensionRepository();
            ScopedExtensionRepository middle = new ScopedExtensionRepository(root);
            ScopedExtensionRepository leaf = new ScopedExtensionRepository(middle);
            root.SetExtension("root");
            middle.SetExtension(1);

            // Middle already holds an int, so this 2 is expected to stay in leaf and middle keeps
            // 1, while the double, held by none, is expected to reach root.
            leaf.SetExtension(2);
            leaf.SetExtension(3.0);

            Assert.Equal("root", leaf.GetExtension<string>());
            Assert.Equal(1, middle.GetExtension<int>());
            Assert.Equal(2, leaf.GetExtension<int>());
            Assert.Equal(3.0, root.GetExtension<double>());
        }

        [Fact]
        public void MissingOrRepeatedExtensionsAreRefused()
        {
            ScopedExtensionRepository leaf = new ScopedExtensionRepository(new ScopedExtensionRepository());
            Uri uri;

            // A miss is reported as false by TryGetExtension and as KeyNotFoundException by
            // GetExtension.
            Assert.False(leaf.TryGetExtension<Uri>(out uri));
            Assert.Throws<KeyNotFoundException>(() => leaf.GetExtension<Uri>());
            leaf.SetExtension("first");
            // A second value of a type already held by the same repository is refused.
            Assert.Throws<ArgumentException>(() => leaf.SetExtension("second"));
        }
    }
}
