/*
 * Interface for a node in a directory tree that exposes its name, absolute path, child directories
 * and files. It can also create a child directory or a file, returning the new VirtualDirectory or
 * VirtualFile.
 */
namespace OpticalDiskExpAnalyzer.DataStreaming
{
    using System.Collections.Generic;
    using OpticalDiskExpAnalyzerStandalone.DataStreaming;

    /// <summary>
    /// Wraps up all the Storage information to ease lifes ;)
    /// </summary>
    public interface VirtualDirectory
    {
        IList<VirtualDirectory> Directories
        {
            get;
        }

        string Name
        {
            get;
        }

        IList<VirtualFile> Files
        {
            get;
        }

        string AbsolutePath
        {
            get;
        }

        VirtualDirectory MakeDir(string dirName);

        VirtualFile CreateFile(string fileName);
    }
}
