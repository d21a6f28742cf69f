/*
 * Delegate for reporting progress as the current iteration out of all iterations.
 */
namespace OpticalDiskExpAnalyzer.DataStreaming
{
    public delegate void SkyMapContainerProgressReporter(int currentIteration, int allIterations);
}
