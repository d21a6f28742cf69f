/*
 * Interface for analysis in one step, where ReadAndAnalyze consumes the input and average,
 * standard deviation and point count then describe the resulting values. Events expose the raw
 * signal, the filtered signal and the detected peaks, and the SignalListener delegate is declared
 * here.
 */
namespace OpticalDiskExpAnalyzer.PeakAnalyzer
{
    using System.Collections.Generic;

    public delegate void SignalListener(double[] signal);

    /// <summary>
    /// Combines several mechanisms to ease the estimation procedures.
    /// </summary>
    public interface ReaderAndAnalyzer
    {
        void ReadAndAnalyze();

        double Average();

        double StandardDeviation();

        int PointCount();

        event SignalListener Signal;

        event SignalListener FilteredSignal;

        event DetectedPeaksListener DetectedPeaks;

        List<double> PeakAnalyze
        {
            get;
        }
    }
}
