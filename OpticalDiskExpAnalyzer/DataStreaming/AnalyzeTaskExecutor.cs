namespace OpticalDiskExpAnalyzer.DataStreaming
{
    using OpticalDiskExpAnalyzerStandalone.DataStreaming;

    /// <summary>
    /// Raised when the last worker thread has exited.
    /// </summary>
    public delegate void AnalyzeTaskExecutorThreadsStoppedListener();

    public interface AnalyzeTaskExecutor
    {
        /// <summary>
        /// Occurs when user must ensure that all active threads have been stopped (no active analysis is being performed)
        /// </summary>
        event AnalyzeTaskExecutorThreadsStoppedListener ThreadsStopped;

        /// <summary>
        /// While false, idle workers wait for tasks. Once true, they exit as soon as the queue is
        /// empty.
        /// </summary>
        bool CanStopThreadsIfNoTasks
        {
            get;
            set;
        }

        bool IsAllThreadsStopped
        {
            get;
        }

        void PostTask(VirtualFile file, AnalyzeCallback callback);
    }
}
