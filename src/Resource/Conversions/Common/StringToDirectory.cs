using System;
using LanviVex.Resource.Conversions;
using System.IO;

namespace LanviVex.Resource.Conversions.Common
{
    /// <summary>
    /// Transform a path into a Directory, and a Directory back into its full path.
    /// </summary>
    public class StringToDirectory : TypedTypeTransform<string, DirectoryInfo>
    {
        protected override DirectoryInfo DoTransform(string obj)
        {
            return new DirectoryInfo(obj);
        }

        protected override string DoInvertTransform(DirectoryInfo obj)
        {
            return obj.FullName;
        }

        public override bool CanInvertTransform
        {
            get { return true; }
        }
    }
}
