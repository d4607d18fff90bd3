/*
 * Tests the resource and conversion layer: a directory creator that hands out copies of a source
 * tree, string and Uri conversions to DirectoryInfo used forwards and backwards, and a graph that
 * chains such conversions. Each test builds its own data under the temp path.
 */
using System;
using System.IO;
using LanviVex.Resource.Conversions;
using LanviVex.Resource.Conversions.Common;
using LanviVex.Resource.ResourceCreators;
using Xunit;

namespace LanviVex.UnitTests
{
    public class ResourceTests
    {
        [Fact]
        public void DirectoryResourceCreatorHandsOutIndependentCopies()
        {
            // A random folder name keeps repeated runs apart; the whole folder is deleted at the
            // end of the test.
            DirectoryInfo work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            DirectoryInfo source = work.CreateSubdirectory("source");
            File.WriteAllText(Path.Combine(source.FullName, "a.txt"), "a");
            // A file inside a subfolder checks that each copy is recursive, not only top-level.
            File.WriteAllText(Path.Combine(source.CreateSubdirectory("sub").FullName, "b.txt"), "b");
            DirectoryResourceCreator creator = new DirectoryResourceCreator(source, work.CreateSubdirectory("copies"));

            // Two resources from one creator let the test check that writing into one copy leaves
            // the other untouched.
            object first = creator.CreateResource();
            object second = creator.CreateResource();
            string path = creator.TransformTo<string>(first);
            Uri uri = creator.TransformTo<Uri>(first);
            DirectoryInfo copy = creator.TransformTo<DirectoryInfo>(first);

            // Each copy is expected to sit in its own parent folder whose name starts with
            // "dirres-", and disposing removes that parent.
            Assert.StartsWith("dirres-", copy.Parent.Name);
            Assert.Equal(copy.FullName, path);
            Assert.Equal(path, uri.LocalPath);
            Assert.Equal("b", File.ReadAllText(Path.Combine(path, "sub", "b.txt")));
            File.WriteAllText(Path.Combine(path, "a.txt"), "changed");
            Assert.Equal("a", File.ReadAllText(Path.Combine(creator.TransformTo<string>(second), "a.txt")));

            creator.Dispose(first);
            // Disposing the first copy must remove its parent and leave the second copy in place.
            Assert.False(Directory.Exists(copy.Parent.FullName));
            Assert.True(Directory.Exists(creator.TransformTo<string>(second)));
            work.Delete(true);
        }

        [Fact]
        public void ConversionsGoBothWays()
        {
            TypeTransformation uriToDirectory = new UriToDirectory();
            TypeTransformation stringToDirectory = new StringToDirectory();
            // The trailing '/' is trimmed so the expected path compares equal to FullName.
            string path = Path.GetTempPath().TrimEnd('/');

            DirectoryInfo fromUri = (DirectoryInfo)uriToDirectory.Transform(new Uri(path));
            DirectoryInfo fromString = (DirectoryInfo)stringToDirectory.Transform(path);

            Assert.Equal(path, fromUri.FullName);
            Assert.Equal(path, fromString.FullName);
            // Each conversion is inverted on the object made by the other, so the result depends
            // only on the directory, not on which step produced it.
            Assert.Equal(new Uri(path), uriToDirectory.InvertTransform(fromString));
            Assert.Equal(path, stringToDirectory.InvertTransform(fromUri));
            string spaced = Path.Combine(path, "my files");
            // The space is escaped as %20 inside the Uri, so this checks that the conversion gives
            // back the unescaped local path.
            Assert.Equal(spaced, ((DirectoryInfo)uriToDirectory.Transform(new Uri(spaced))).FullName);
        }

        /// <summary>
        /// Does not override the inverse, so the test expects the inherited InvertTransform to
        /// throw NotSupportedException.
        /// </summary>
        private class Length : TypedTypeTransform<string, int>
        {
            protected override int DoTransform(string obj)
            {
                return obj.Length;
            }
        }

        [Fact]
        public void GraphChainsStepsUsesThemBackwardsAndRefusesWhatNoChainReaches()
        {
            TypeTransformationGraph graph = new TypeTransformationGraph();
            graph.Add(new StringToDirectory());
            graph.Add(new UriToDirectory());
            graph.Add(new Length());
            string path = Path.GetTempPath().TrimEnd('/');

            // No direct string-to-Uri step was added, so this needs string to DirectoryInfo, then
            // UriToDirectory run backwards.
            Assert.Equal(new Uri(path), graph.Transform<Uri>(path));
            // Uri to DirectoryInfo, then StringToDirectory backwards to a string, then Length.
            Assert.Equal(path.Length, graph.Transform<int>(new Uri(path)));
            // No step starts from int, so no chain reaches string and the graph is expected to
            // throw.
            Assert.Throws<InvalidOperationException>(() => graph.Transform<string>(5));
            Assert.Throws<NotSupportedException>(() => new Length().InvertTransform(5));
        }
    }
}
