/*
 * Filter interface that takes data arrays through CommitFilter and returns filtered output from
 * FlushFilteredData, whose flag marks the final flush.
 */
namespace OpticalDiskExpAnalyzer.Filtering
{
    public interface SmoothFilter
    {
        void CommitFilter(double[] data);

        double[] FlushFilteredData(bool lastFlush);
    }
}
