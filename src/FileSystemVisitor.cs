using System;
using System.IO;

namespace LanviVex
{
    public abstract class FileSystemVisitor
    {
        #region Methods to Implement
        /// <summary>
        /// Called when visiting a file, you can do whatever you want
        /// in this method and call <see cref="FileSystemVisitor.VisitFile(FileInfo, object)"/>
        /// to execute basic behaviour defined in it.
        /// </summary>
        /// <param name="file">The visited file.</param>
        /// <param name="data">Your custom data.</param>
        public virtual void VisitFile(FileInfo file, object data) {}

        /// <summary>
        /// Called when visiting a directory, you can do whatever you want
        /// in this method and call <see cref="FileSystemVisitor.VisitDirectory(DirectoryInfo, object)"/>
        /// to execute basic behaviour defined in it.
        /// 
        /// This method can visit all subdirectories.
        /// </summary>
        /// <param name="directory">The visited directory.</param>
        /// <param name="data">Your custom data.</param>
        public virtual void VisitDirectory(DirectoryInfo directory, object data) 
        {
            foreach (FileInfo file in directory.GetFiles())
            {
                VisitFile(file, data);
            }
            foreach (DirectoryInfo dir in directory.GetDirectories())
            {
                VisitDirectory(dir, data);
            }
        }
        #endregion

        #region LambdaVisitor
        private FileSystemVisitor Visit(DirectoryInfo dir, Action<FileInfo, object, Action<FileInfo, object>> fileVisit, Action<DirectoryInfo, object, Action<DirectoryInfo, object>> directoryVisit)
        {
            if (fileVisit == null)
            {
                fileVisit = (a, b, c) => { };
            }
            if (directoryVisit == null)
            {
                directoryVisit = (a, b, c) => { };
            }

            return new LambdaVisitor(fileVisit, directoryVisit);
        }

        private class LambdaVisitor : FileSystemVisitor
        {
            private Action<FileInfo, object, Action<FileInfo, object>> _fileVisit;
            private Action<DirectoryInfo, object, Action<DirectoryInfo, object>> _directoryVisit;
            
            public LambdaVisitor(Action<FileInfo, object, Action<FileInfo, object>> fileVisit, Action<DirectoryInfo, object, Action<DirectoryInfo, object>> directoryVisit)
            {
                _fileVisit = fileVisit;
                _directoryVisit = directoryVisit;
            }

            #region FileSystemVisitor Membres

            public override void VisitFile(FileInfo file, object data)
            {
                _fileVisit(file, data, base.VisitFile);
            }

            public override void VisitDirectory(DirectoryInfo directory, object data)
            {
                _directoryVisit(directory, data, base.VisitDirectory);
            }

            #endregion
        }

        #endregion
    }
}
