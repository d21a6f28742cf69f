/*
 * Interface for a file as reached through VirtualDirectory, with a settable Stream and last write
 * time plus a read-only name, absolute path and size.
 */
namespace OpticalDiskExpAnalyzerStandalone.DataStreaming
{
    using System;
    using System.IO;

    public interface VirtualFile
    {
        Stream Stream
        {
            get;
            set;
        }

        DateTime LastWriteTime
        {
            get;
            set;
        }

        string Name
        {
            get;
        }

        string AbsolutePath
        {
            get;
        }
        long Size
        {
            get;
        }
    }
}
