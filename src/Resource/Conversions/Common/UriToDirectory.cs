using System;
using LanviVex.Resource.Conversions;
using System.IO;

namespace LanviVex.Resource.Conversions.Common
{
    /// <summary>
    /// Transform an URI into an Directory.
    /// This transform if doesn't check the validity of the Uri.
    /// </summary>
    public class UriToDirectory : TypedTypeTransform<Uri, DirectoryInfo>
    {
        protected override DirectoryInfo DoTransform(Uri obj)
        {
            return new DirectoryInfo(obj.LocalPath);
        }

        protected override Uri DoInvertTransform(DirectoryInfo obj)
        {
            return new Uri(obj.FullName);
        }

        public override bool CanInvertTransform
        {
            get { return true; }
        }
    }
}
