/*
 * Reads a solution file to list its C# projects and reports whether every project has a built
 * debug or release output. The project list is parsed once and cached until Refresh clears it;
 * since a refresh builds new Project objects, their own parse state starts over as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;

namespace LanviVex.VisualStudio
{
    /// <summary>
    /// Represent a VisualStudio Solution
    /// </summary>
    public class Solution : VsItem
    {
        public Solution(FileInfo solution)
            : base(solution)
        {
        }
        public bool IsDebugCompiled
        {
            get
            {
                // Returns false at the first project without its output; a solution with no C#
                // projects counts as compiled.
                foreach (Project project in Projects)
                {
                    if (!project.IsDebugCompiled)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool IsRealeaseCompiled
        {
            get
            {
                foreach (Project project in Projects)
                {
                    if (!project.IsRealeaseCompiled)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        private Project[] _Projects;
        /// <summary>
        /// Get a all project of this solution.
        /// </summary>
        public Project[] Projects
        {
            get
            {
                if (_Projects == null)
                {
                    _Projects = ParseProjects();
                }
                return _Projects;
            }
        }

        /// <inheritdoc/>
        public override void Refresh()
        {
            _Projects = null;
        }

        private Project[] ParseProjects()
        {
            List<Project> projects = new List<Project>();
            string text = File.ReadAllText(Item.FullName);

            // Captures the second quoted value after the equals sign of each Project line, which
            // holds the relative path; for example = "Lib", "Lib\Lib.csproj" yields
            // Lib\Lib.csproj.
            Regex regex = new Regex("Project[^=]*= \"[^\"]*\", \"([^\"]*)\"");
            MatchCollection collection = regex.Matches(text);
            Project project;
            string directory = Item.Directory.FullName;
            string projectFile;
            foreach (Match match in collection)
            {
                projectFile = match.Groups[1].Value;
                // Entries whose path does not end in csproj, such as solution folders, are
                // skipped.
                if(projectFile.EndsWith("csproj"))
                {
                    // Project paths in a solution are relative to the solution's own folder.
                    project = new Project(
                        new FileInfo(
                            Path.Combine(directory, projectFile)
                        )
                    );

                    projects.Add(project);
                }
            }

            return projects.ToArray();
        }
    }
}
