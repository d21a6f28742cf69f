/*
 * Exposes a file system folder as a read-only VirtualDirectory. Subfolders and files are listed
 * from disk again on every access, sorted by path without regard to case, and wrapped in the
 * file-system implementations, while creating folders or files throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OpticalDiskExpAnalyzerStandalone.DataStreaming;

namespace OpticalDiskExpAnalyzer.DataStreaming
{
    public class FileVirtualDirectoryImpl : VirtualDirectory
    {
        private readonly string path;

        public FileVirtualDirectoryImpl(string path)
        {
            this.path = path;
        }

        public IList<VirtualDirectory> Directories
        {
            get { return Directory.GetDirectories(path).OrderBy(s => s, StringComparer.OrdinalIgnoreCase).Select(s => new FileVirtualDirectoryImpl(s)).Cast<VirtualDirectory>().ToList(); }
        }

        public string Name
        {
            get
            {
                // Gives the last path segment; a path ending in a separator yields an empty name.
                return Path.GetFileName(path);
            }
        }

        public IList<VirtualFile> Files
        {
            // Only files matching test_*.txt are listed, so tree counts and the sky-map walk see
            // only these.
            get { return Directory.GetFiles(path, "test_*.txt").OrderBy(s => s, StringComparer.OrdinalIgnoreCase).Select(s => new FileVirtualFileImpl(s)).Cast<VirtualFile>().ToList(); }
        }

        public VirtualDirectory MakeDir(string dirName)
        {
            throw new NotSupportedException();
        }

        public VirtualFile CreateFile(string fileName)
        {
            throw new NotSupportedException();
        }

        public string AbsolutePath
        {
            get { return path; }
        }

    }
}
