/*
 * Delegate for reporting one copy step: source path, target path, current file number and total
 * file count.
 */
namespace OpticalDiskExpAnalyzer.DataStreaming
{
    public delegate void CopierProgressReporter(string fromPath, string toPath, int currentFile, int totalFiles);
}
