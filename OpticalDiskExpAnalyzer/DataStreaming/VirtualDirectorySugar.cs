/*
 * Convenience extensions on VirtualDirectory for finding a subfolder by name, counting files
 * through the whole tree and creating a file from a stream.
 */
using System.Linq;
using System.IO;
using OpticalDiskExpAnalyzerStandalone.DataStreaming;

namespace OpticalDiskExpAnalyzer.DataStreaming
{
    public static class VirtualDirectorySugar
    {
        public static VirtualDirectory GetDirectory(this VirtualDirectory directory, string name)
        {
            // Returns null when no subfolder has that name and throws if more than one does.
            return directory.Directories.SingleOrDefault(virtualDirectory => virtualDirectory.Name == name);
        }

        public static int TotalFileCount(this VirtualDirectory directory)
        {
            return directory.Directories.Aggregate(0, (i, virtualDirectory) => i + virtualDirectory.TotalFileCount()) + directory.Files.Count;
        }

        public static VirtualFile CreateAndWriteFile(this VirtualDirectory directory, string name, Stream stream)
        {
            var file = directory.CreateFile(name);
            // Needs a directory that supports CreateFile; FileVirtualDirectoryImpl throws there.
            file.Stream = stream;
            return file;
        }
    }
}
