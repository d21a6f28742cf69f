using OpticalDiskExpAnalyzerStandalone.DataStreaming;

namespace OpticalDiskExpAnalyzer.DataStreaming
{
    public interface AnalyzeTaskExecutor
    {
        void PostTask(VirtualFile fileName, AnalyzeCallback callback);

        event AnalyzeTaskExecutorThreadsStoppedListener ThreadsStopped;
        bool IsAllThreadsStopped { get; }
        bool CanStopThreadsIfNoTasks { get; set; }
    }

    public delegate void AnalyzeCallback(AnalyzeResult analyzer);
    public delegate void AnalyzeTaskExecutorThreadsStoppedListener();

    public interface AnalyzeResult
    {
        double Average { get; }
        double StandardDeviation { get; }
        int PointCount { get; }
    }
}
