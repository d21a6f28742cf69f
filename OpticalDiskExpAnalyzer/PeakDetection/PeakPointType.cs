/*
 * Kind of extremum a PeakPoint records: maximum or minimum.
 */
namespace OpticalDiskExpAnalyzer.PeakDetection
{
    public enum PeakPointType
    {
        MAX,
        MIN
    }
}
