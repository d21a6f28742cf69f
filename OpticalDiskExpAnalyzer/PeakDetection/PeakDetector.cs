namespace OpticalDiskExpAnalyzer.PeakDetection
{
    using System.Collections.Generic;

    /// <summary>
    /// General Peak Detector
    /// Detects minimal / maximum peak points on values array
    /// </summary>
    public interface PeakDetector
    {
        /// <summary>
        /// Values may be committed in several chunks; flushPeakDetection returns the peaks found
        /// since the last flush.
        /// </summary>
        void commit(double[] values);

        List<PeakPoint> flushPeakDetection();
    }
}
