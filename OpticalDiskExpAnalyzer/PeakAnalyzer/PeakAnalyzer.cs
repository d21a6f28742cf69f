/*
 * Interface that turns a list of detected peak points into a list of doubles.
 */
namespace OpticalDiskExpAnalyzer.PeakAnalyzer
{
    using System.Collections.Generic;
    using OpticalDiskExpAnalyzer.PeakDetection;

    public interface PeakAnalyzer
    {
        List<double> analyzePeaks(IList<PeakPoint> peaks);
    }
}
