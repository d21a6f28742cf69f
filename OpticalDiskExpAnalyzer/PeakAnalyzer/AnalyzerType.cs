/*
 * Two-valued enum naming a simple peak detector and a square-min peak detector.
 */
namespace OpticalDiskExpAnalyzer.PeakAnalyzer
{
    public enum AnalyzerType
    {
        SIMPLE_PEAK_DETECTOR,

        SQUARE_MIN_PEAK_DETECTOR
    }
}
