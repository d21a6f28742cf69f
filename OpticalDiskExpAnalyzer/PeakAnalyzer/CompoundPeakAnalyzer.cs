/*
 * Takes sample arrays through Commit and returns a list of analysis values from flushPeakAnalyze,
 * raising events for the raw signal, the filtered signal and the detected peaks.
 */
using System.Collections.Generic;

namespace OpticalDiskExpAnalyzer.PeakAnalyzer
{
    public delegate void DetectedPeaksListener(IList<PeakDetection.PeakPoint> detectedPeaks);

    public interface CompoundPeakAnalyzer
    {
        void Commit(double[] values);

        List<double> flushPeakAnalyze();

        event SignalListener FilteredSignal;

        event SignalListener Signal;

        event DetectedPeaksListener DetectedPeaks;
    }
}
