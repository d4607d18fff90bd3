using System;
using System.Text.RegularExpressions;
using System.IO;

namespace LanviVex.VisualStudio
{
    /// <summary>
    /// Represent a VisualStudio project.
    /// </summary>
    public class Project : VsItem
    {
        public Project(FileInfo project)
            : base(project)
        {
        }
        #region ParseProject
        
        /// <inheritdoc/>
        public override void Refresh()
        {
            _ShouldRefresh = true;
        }

        /// <summary>
        /// Check if the project is compiled with the debug configuration.
        /// </summary>
        public bool IsDebugCompiled
        {
            get
            {
                OutputDebugAssembly.Refresh();
                return OutputDebugAssembly.Exists;
            }
        }

        /// <summary>
        /// Check if the project is compiled with the release configuration.
        /// </summary>
        public bool IsRealeaseCompiled
        {
            get
            {
                OutputReleaseAssembly.Refresh();
                return OutputReleaseAssembly.Exists;
            }
        }


        private FileInfo _OutputDebugAssembly;
        /// <summary>
        /// Get the path of this VS project (project.fileExtension.) after 
        /// compilation with the debug configuration.
        /// </summary>
        public FileInfo OutputDebugAssembly
        {
            get
            {
                if (_ShouldRefresh)
                {
                    ParseProject();
                }

                return _OutputDebugAssembly;
            }
        }

        private FileInfo _OutputReleaseAssembly;
        /// <summary>
        /// Get the path of this VS project (project.fileExtension.) after 
        /// compilation with the release configuration.
        /// </summary>
        public FileInfo OutputReleaseAssembly
        {
            get
            {
                if (_ShouldRefresh)
                {
                    ParseProject();
                }

                return _OutputReleaseAssembly;
            }
        }

        private void ParseProject()
        {
            Regex regex = new Regex("<OutputPath>([^<]*)</OutputPath>");
            string text = File.ReadAllText(Item.FullName);
            MatchCollection collection = regex.Matches(text);
            
            Regex refex2 = new Regex("  <AssemblyName>([^<]*)</AssemblyName>");
            Match match2 = refex2.Match(text);
            string assemblyName = match2.Groups[1].Value;
            Match match1 = collection[0];
            Match releaseMatch = collection[collection.Count - 1];
            foreach (Match output in collection)
            {
                int start = text.LastIndexOf("<PropertyGroup", output.Index);
                string group = text.Substring(start, output.Index - start);
                if (group.Contains("'Debug|"))
                {
                    match1 = output;
                }
                else if (group.Contains("'Release|"))
                {
                    releaseMatch = output;
                }
            }

            Func<Match, FileInfo> getFile = (match) =>
            {
                DirectoryInfo di = new DirectoryInfo(Path.Combine(Item.Directory.FullName, match.Groups[1].Value));
                FileInfo fi = new FileInfo(Path.Combine(di.FullName, assemblyName + ".dll"));
                if (fi.Exists)
                {
                    return fi;
                }
                return new FileInfo(Path.Combine(di.FullName, assemblyName + ".exe"));
            };
            _OutputDebugAssembly = getFile(match1);
            _OutputReleaseAssembly = getFile(releaseMatch);
            
            _ShouldRefresh = false;
        }
        private bool _ShouldRefresh = true;
        #endregion ParseProject
    }
}
