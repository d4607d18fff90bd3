/*
 * Finds the debug and release build outputs of a C# project by scanning the project file's text
 * with regular expressions. The two output properties parse lazily: Refresh only raises a flag,
 * and the next read of either property reparses the file and fills both fields together. The
 * compiled checks refresh each FileInfo from disk before reading Exists.
 */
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
            // The file is not read here; it is read again only when an output path is next
            // requested.
            _ShouldRefresh = true;
        }

        /// <summary>
        /// Check if the project is compiled with the debug configuration.
        /// </summary>
        public bool IsDebugCompiled
        {
            get
            {
                // FileInfo caches its state, so without this call a build made after the first
                // check would still read as missing.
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
            Regex outputPathRegex = new Regex("<OutputPath>([^<]*)</OutputPath>");
            string text = File.ReadAllText(Item.FullName);
            MatchCollection outputPaths = outputPathRegex.Matches(text);
            
            // Matches only an AssemblyName element preceded by two spaces.
            Regex assemblyNameRegex = new Regex("  <AssemblyName>([^<]*)</AssemblyName>");
            string assemblyName = assemblyNameRegex.Match(text).Groups[1].Value;
            // Defaults: the first OutputPath is taken as debug and the last as release, so a
            // project whose groups carry no configuration labels still gets both.
            Match debugMatch = outputPaths[0];
            Match releaseMatch = outputPaths[outputPaths.Count - 1];
            foreach (Match output in outputPaths)
            {
                // Looks back from each OutputPath to the nearest earlier PropertyGroup tag; the
                // text between holds that group's condition, so a group conditioned on
                // 'Debug|AnyCPU' makes this output the debug one, and a later match overrides an
                // earlier one.
                int start = text.LastIndexOf("<PropertyGroup", output.Index);
                string group = text.Substring(start, output.Index - start);
                if (group.Contains("'Debug|"))
                {
                    debugMatch = output;
                }
                else if (group.Contains("'Release|"))
                {
                    releaseMatch = output;
                }
            }

            Func<Match, FileInfo> getFile = (match) =>
            {
                // OutputPath is relative to the project's folder; a .dll is preferred, otherwise
                // the .exe path is returned even if that file is missing.
                DirectoryInfo di = new DirectoryInfo(Path.Combine(Item.Directory.FullName, match.Groups[1].Value));
                FileInfo fi = new FileInfo(Path.Combine(di.FullName, assemblyName + ".dll"));
                if (fi.Exists)
                {
                    return fi;
                }
                return new FileInfo(Path.Combine(di.FullName, assemblyName + ".exe"));
            };
            _OutputDebugAssembly = getFile(debugMatch);
            _OutputReleaseAssembly = getFile(releaseMatch);
            
            _ShouldRefresh = false;
        }
        /// <summary>
        /// Starts true so the first property read parses the file.
        /// </summary>
        private bool _ShouldRefresh = true;
        #endregion ParseProject
    }
}
