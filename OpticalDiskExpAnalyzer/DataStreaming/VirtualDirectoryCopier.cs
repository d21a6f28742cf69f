using System;
using OpticalDiskExpAnalyzerStandalone.DataStreaming;

namespace OpticalDiskExpAnalyzer.DataStreaming
{
    public class VirtualDirectoryCopier
    {
        public static void Copy(VirtualDirectory fromDirectory, VirtualDirectory toDirectory)
        {
            VirtualDirectoryCopier.Copy(fromDirectory, toDirectory, null);
        }

        public static void Copy(VirtualDirectory fromDirectory, VirtualDirectory toDirectory, CopierProgressReporter progressReporter)
        {
            var currentFile = 0;
            // The whole tree is counted up front, so progress is reported against one total.
            CopyImpl (fromDirectory, toDirectory, progressReporter, ref currentFile, fromDirectory.TotalFileCount ());
        }

        private static void CopyImpl(VirtualDirectory fromDirectory, VirtualDirectory toDirectory, CopierProgressReporter progressReporter, ref int currentFile, int totalFiles)
        {
            foreach (var fromFile in fromDirectory.Files)
            {
                var toFile = toDirectory.CreateFile(fromFile.Name);
                // A target with the same last write time counts as already copied. It is skipped
                // but still counted in progress.
                if (toFile.LastWriteTime == fromFile.LastWriteTime) {
                    ReportProgress (fromFile, toFile, progressReporter, ref currentFile, totalFiles);
                    continue;
                }
                ReportProgress (fromFile, toFile, progressReporter, ref currentFile, totalFiles);
                CopyWithRetries(fromFile, toFile);
                // Set only after a successful copy, so an interrupted file is copied again next
                // time.
                toFile.LastWriteTime = fromFile.LastWriteTime;
            }

            foreach (var dir in fromDirectory.Directories)
            {
                var newDir = toDirectory.MakeDir(dir.Name);
                CopyImpl(dir, newDir, progressReporter, ref currentFile, totalFiles);
            }
        }

        private static void ReportProgress(VirtualFile fromFile, VirtualFile toFile, CopierProgressReporter progressReporter, ref int currentFile, int totalFiles){
            if (progressReporter != null)
                progressReporter(fromFile.AbsolutePath, toFile.AbsolutePath, currentFile++, totalFiles);
        }

        private static void CopyWithRetries(VirtualFile fromFile, VirtualFile toFile)
        {
            Exception ex = null;
            // At most 5 attempts; if all fail, the last exception is thrown.
            for (var i = 0; i < 5; i++)
            {
                try
                {
                    toFile.Stream = fromFile.Stream;
                }
                catch (Exception e)
                {
                    ex = e;
                    continue;
                }
                return;
            }

            if (ex != null)
                throw ex;
        }
    }
}
