/*
 * Read-only summary of a set of values: their average, standard deviation and point count.
 */
namespace OpticalDiskExpAnalyzer.DataStreaming
{
    public interface AnalyzeResult
    {
        double Average
        {
            get;
        }

        double StandardDeviation
        {
            get;
        }

        int PointCount
        {
            get;
        }
    }
}
