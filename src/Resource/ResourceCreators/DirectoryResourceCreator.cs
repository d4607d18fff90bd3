using System;
using System.Collections.Generic;
using System.IO;
using LanviVex.Resource.Conversions;
using LanviVex.Resource.Conversions.Common;

namespace LanviVex.Resource.ResourceCreators
{
    /// <summary>
    /// This resource creator create copy of a directory instead of sharing it.
    /// </summary>
    public class DirectoryResourceCreator
        : ResourceCreatorBase<DirectoryInfo>
    {
        private const string PREFIXE = "dirres-";

        public static void DeleteContentOfDirectory(DirectoryInfo dir)
        {
            foreach (FileInfo subFile in dir.GetFiles())
            {
                subFile.IsReadOnly = false;
                subFile.Delete();
            }

            foreach (DirectoryInfo subDirectory in dir.GetDirectories())
            {
                DeleteContentOfDirectory(subDirectory);
                subDirectory.Delete();
            }
        }

        public static DirectoryInfo CopyDirectoryInThisDirectory(DirectoryInfo source, DirectoryInfo destination)
        {
            DirectoryInfo current = destination.CreateSubdirectory(source.Name);

            foreach (FileInfo file in source.GetFiles())
            {
                file.CopyTo(Path.Combine(current.FullName, file.Name));
            }

            foreach (DirectoryInfo subDirectory in source.GetDirectories())
            {
                CopyDirectoryInThisDirectory(subDirectory, current);
            }

            return current;
        }

        #region Abstract implementation
        /// <inheritdoc/>
        protected override void DoDispose(DirectoryInfo resource)
        {
            if (resource.Parent.Name.StartsWith(PREFIXE))
            {
                DeleteContentOfDirectory(resource.Parent);
                resource.Parent.Delete();
            }
        }

        /// <inheritdoc/>
        protected override DirectoryInfo DoCreateResource()
        {
            if (!Destination.Exists)
            {
                Destination.Create();
            }

            DirectoryInfo parent = Destination.CreateSubdirectory(PREFIXE + Guid.NewGuid().ToString());
            return CopyDirectoryInThisDirectory(Source, parent);
        }
        #endregion
        #region Ctors
        /// <summary>
        /// Default ctor for this resource creator.
        /// </summary>
        /// <param name="source">The source directory for the copies created by this resource creator.</param>
        /// <param name="destination">The destination where the copy will be put.</param>
        public DirectoryResourceCreator(DirectoryInfo source, DirectoryInfo destination)
        {
            if (destination == null) { throw new ArgumentNullException("destination"); }
            if (source == null) { throw new ArgumentNullException("source"); }
            
            Source = source;
            Destination = destination;
        }

        /// <summary>
        /// Ctor for the case where you want a directory near the current app.
        /// </summary>
        /// <param name="source">The source of the copies.</param>
        public DirectoryResourceCreator(DirectoryInfo source)
            : this(source, new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory))
        {
        }
        #endregion

        /// <summary>
        /// Get the source of the ressource created by this ResourceCreator.
        /// This directory is copied each time you create a resource.
        /// </summary>
        public DirectoryInfo Source { get; private set; }
        /// <summary>
        /// Get the destination of the resource created by this ResourceCreator.
        /// When an instance is needed a copy of <see cref="Source"/> is copied 
        /// here.
        /// </summary>
        public DirectoryInfo Destination { get; private set; }

        /// <inheritdoc/>
        protected override void Populate(TypeTransformationGraph graph)
        {
            graph.Add(new StringToDirectory());
            graph.Add(new UriToDirectory());
        }
    }
}
