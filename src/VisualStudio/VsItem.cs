using System;
using System.Diagnostics;
using System.IO;

namespace LanviVex.VisualStudio
{
    /// <summary>
    /// Represent an item of a solution (Project, solution, file, metaproject...)
    /// </summary>
    public class VsItem
    {
        /// <summary>
        /// Default ctor.
        /// </summary>
        /// <param name="item">The item that this represent.</param>
        /// <exception cref="ArgumentNullException">If item is null.</exception>
        public VsItem(FileInfo item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            _Item = item;
        }

        /// <summary>
        /// The default path for devenv.exe.
        /// </summary>
        public readonly string DEFAULT_DEVENV = Environment.GetEnvironmentVariable("VS90COMNTOOLS") + "..\\IDE\\devenv.exe";

        private FileInfo _Item;
        /// <summary>
        /// the item that this class represent.
        /// </summary>
        public FileInfo Item
        {
            get { return _Item; }
        }

        /// <summary>
        /// Compile the this solution.
        /// </summary>
        /// <returns>True if the compilation succed.</returns>
        public bool Build()
        {
            Process process = new Process();

            process.StartInfo = new ProcessStartInfo(DEFAULT_DEVENV) { Arguments = "\"" + _Item.FullName + "\" /rebuild" };
            process.Start();
            process.WaitForExit();
            bool succeeded = process.ExitCode == 0;
            process.Dispose();
            if (succeeded)
            {
                OnCompiled();
            }
            else
            {
                OnCompiledFailed();
            }

            return succeeded;
        }

        /// <summary>
        /// Raised when the compiled failed.
        /// </summary>
        public event EventHandler CompileFailed;
        protected virtual void OnCompiledFailed()
        {
            if (CompileFailed != null)
            {
                CompileFailed(this, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Raised when the solution/project is compiled. 
        /// </summary>
        public event EventHandler Compiled;
        /// <summary>
        /// Raise <see cref="Compiled"/>.
        /// </summary>
        protected virtual void OnCompiled()
        {
            if (Compiled != null)
            {
                Compiled(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Launch the item.
        /// </summary>
        public void Launch()
        {
            Process.Start(_Item.FullName);
        }

        /// <summary>
        /// If you want to recheck this object.
        /// </summary>
        public virtual void Refresh()
        {
        }
    }
}
