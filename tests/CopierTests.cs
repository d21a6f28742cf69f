/*
 * Tests VirtualDirectoryCopier with a real temporary directory as the source and a directory kept
 * in memory as the target. MemoryDirectory hands back the same child for a name it already has,
 * and MemoryFile keeps its content and counts its completed writes. Because of this, a second copy
 * into the same target shows which files were written again. One test checks the copied tree, the
 * progress calls, and that a rerun rewrites only a changed file; the other checks that a failed
 * write is retried on the next run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OpticalDiskExpAnalyzer.DataStreaming;
using OpticalDiskExpAnalyzerStandalone.DataStreaming;
using Xunit;

namespace OpticalDiskExpAnalyzer.Tests
{
    public class CopierTests
    {
        /// <summary>
        /// The writable end that the copier's caller hands in: a directory kept in memory
        /// </summary>
        private class MemoryDirectory : VirtualDirectory
        {
            /// <summary>
            /// These are public so that assertions can walk the copied tree by name.
            /// </summary>
            public readonly Dictionary<string, MemoryDirectory> directories = new Dictionary<string, MemoryDirectory>();
            public readonly Dictionary<string, MemoryFile> files = new Dictionary<string, MemoryFile>();
            private readonly string path;

            public MemoryDirectory(string path)
            {
                this.path = path;
            }

            public IList<VirtualDirectory> Directories
            {
                get { return directories.Values.Cast<VirtualDirectory>().ToList(); }
            }

            public string Name
            {
                get { return Path.GetFileName(path); }
            }

            public IList<VirtualFile> Files
            {
                get { return files.Values.Cast<VirtualFile>().ToList(); }
            }

            public string AbsolutePath
            {
                get { return path; }
            }

            public VirtualDirectory MakeDir(string dirName)
            {
                // A name that already exists returns its old directory, so a second run writes
                // into the same MemoryFile objects and their write counts add up.
                if (!directories.ContainsKey(dirName)) directories[dirName] = new MemoryDirectory(path + "/" + dirName);
                return directories[dirName];
            }

            public VirtualFile CreateFile(string fileName)
            {
                // The second test relies on this: it creates test_0.txt before copying, and the
                // copier then gets that very object with fails set.
                if (!files.ContainsKey(fileName)) files[fileName] = new MemoryFile(path + "/" + fileName);
                return files[fileName];
            }
        }

        private class MemoryFile : VirtualFile
        {
            public byte[] content;
            public int writes;
            public bool fails;
            private readonly string path;

            public MemoryFile(string path)
            {
                this.path = path;
            }

            public Stream Stream
            {
                // Before the first write, content is null and MemoryStream throws
                // ArgumentNullException.
                get { return new MemoryStream(content); }
                set
                {
                    // This throws before reading the given stream, so content and writes stay as
                    // they were.
                    if (fails) throw new IOException("The device is not ready");
                    using (value)
                    {
                        var copy = new MemoryStream();
                        value.CopyTo(copy);
                        content = copy.ToArray();
                        // Only writes that completed are counted.
                        writes++;
                    }
                }
            }

            public DateTime LastWriteTime { get; set; }

            public string Name
            {
                get { return Path.GetFileName(path); }
            }

            public string AbsolutePath
            {
                get { return path; }
            }

            public long Size
            {
                get { return content.Length; }
            }
        }

        [Fact]
        public void CopiesEachFileOnceReportingProgressForEach()
        {
            var root = DataFiles.NewDirectory();
            var first = DataFiles.WriteBytes(Path.Combine(root, "run1", "forward", "test_0.txt"), new byte[] { 1, 2, 3, 4 });
            DataFiles.WriteBytes(Path.Combine(root, "run1", "forward", "test_1.txt"), new byte[] { 5, 6, 7, 8 });
            DataFiles.WriteBytes(Path.Combine(root, "run1", "backward", "test_0.txt"), new byte[] { 9, 10, 11, 12 });
            var to = new MemoryDirectory("/copy");
            var progress = new List<string>();
            CopierProgressReporter reporter = (fromPath, toPath, current, total) => progress.Add(current + "/" + total + " " + toPath);

            VirtualDirectoryCopier.Copy(new FileVirtualDirectoryImpl(root), to, reporter);

            var run1 = to.directories["run1"];
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, run1.directories["forward"].files["test_0.txt"].content);
            Assert.Equal(new byte[] { 5, 6, 7, 8 }, run1.directories["forward"].files["test_1.txt"].content);
            Assert.Equal(new byte[] { 9, 10, 11, 12 }, run1.directories["backward"].files["test_0.txt"].content);
            // The counter passed to the reporter starts at 0 and ends at total - 1; the paths are
            // compared sorted, so their order does not matter.
            Assert.Equal(new[] { "0/3", "1/3", "2/3" }, progress.Select(line => line.Split(' ')[0]));
            Assert.Equal(new[] { "/copy/run1/backward/test_0.txt", "/copy/run1/forward/test_0.txt", "/copy/run1/forward/test_1.txt" },
                progress.Select(line => line.Split(' ')[1]).OrderBy(line => line));

            // Moving one source file's write time a minute ahead makes only that file differ from
            // its copy.
            File.SetLastWriteTime(first, File.GetLastWriteTime(first).AddMinutes(1));
            progress.Clear();
            VirtualDirectoryCopier.Copy(new FileVirtualDirectoryImpl(root), to, reporter);

            // All three files are still reported, whether they were written or not.
            Assert.Equal(3, progress.Count);
            Assert.Equal(2, run1.directories["forward"].files["test_0.txt"].writes);
            Assert.Equal(1, run1.directories["forward"].files["test_1.txt"].writes);
            Assert.Equal(1, run1.directories["backward"].files["test_0.txt"].writes);
        }

        [Fact]
        public void AFileThatFailedToCopyIsCopiedOnTheNextRun()
        {
            var root = DataFiles.NewDirectory();
            DataFiles.WriteBytes(Path.Combine(root, "test_0.txt"), new byte[] { 1, 2, 3, 4 });
            var to = new MemoryDirectory("/copy");
            var target = (MemoryFile) to.CreateFile("test_0.txt");
            target.fails = true;

            // The IOException from the target file comes out of Copy.
            Assert.Throws<IOException>(() => VirtualDirectoryCopier.Copy(new FileVirtualDirectoryImpl(root), to));
            target.fails = false;
            VirtualDirectoryCopier.Copy(new FileVirtualDirectoryImpl(root), to);

            // The file that failed is copied on the rerun rather than taken as done.
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, target.content);
        }
    }
}
