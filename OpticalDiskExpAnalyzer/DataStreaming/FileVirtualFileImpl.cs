/*
 * Wraps one file path as a VirtualFile whose stream, timestamp and size are read from disk on each
 * access; the stream cannot be replaced.
 */
using System;
using System.IO;
using OpticalDiskExpAnalyzerStandalone.DataStreaming;

namespace OpticalDiskExpAnalyzer.DataStreaming
{
    public class FileVirtualFileImpl : VirtualFile
    {
        private readonly string path;

        public FileVirtualFileImpl(string path)
        {
            this.path = path;
        }

        public Stream Stream
        {
            // Each read opens a new read-only stream that lets others read too, and the caller
            // must dispose it.
            get { return File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read); }
            set { throw new NotSupportedException(); }
        }

        public DateTime LastWriteTime
        {
            get { return File.GetLastWriteTime(path); }
            set { File.SetLastWriteTime(path, value); }
        }

        public string Name
        {
            get { return Path.GetFileName(path); }
        }

        public string AbsolutePath
        {
            get { return path; }
        }

        public long Size {
            get {
                // Opens the file only long enough to read its length.
                using (var fileStream = File.OpenRead (path))
                    return fileStream.Length;
            }
        }
    }
}
