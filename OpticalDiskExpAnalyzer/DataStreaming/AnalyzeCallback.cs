/*
 * Delegate that hands one AnalyzeResult to a caller; AnalyzeTaskExecutor.PostTask takes one for
 * each posted file.
 */
namespace OpticalDiskExpAnalyzer.DataStreaming
{
    public delegate void AnalyzeCallback(AnalyzeResult result);
}
