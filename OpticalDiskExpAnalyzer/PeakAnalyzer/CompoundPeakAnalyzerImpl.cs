/*
 * Chains a smoothing filter, a peak detector and a peak analyzer for one signal. Commit is called
 * once per chunk of raw samples and passes them through the filter to the detector.
 * flushPeakAnalyze then collects the detected peaks and returns the analyzer's result. Listeners
 * can watch raw chunks, filtered chunks and the detected peaks.
 */
using System.Collections.Generic;
using OpticalDiskExpAnalyzer.Filtering;
using OpticalDiskExpAnalyzer.PeakDetection;

namespace OpticalDiskExpAnalyzer.PeakAnalyzer
{
    public class CompoundPeakAnalyzerImpl : CompoundPeakAnalyzer
    {
        private readonly PeakAnalyzer peakAnalyzer;
        private readonly PeakDetector peakDetector;
        private readonly SmoothFilter filter;

        public CompoundPeakAnalyzerImpl(PeakAnalyzer peakAnalyzer, PeakDetector peakDetector, SmoothFilter filter)
        {
            this.peakAnalyzer = peakAnalyzer;
            this.peakDetector = peakDetector;
            this.filter = filter;
        }

        private SignalListener filteredSignalListener;
        public event SignalListener FilteredSignal
        {
            add
            {
                filteredSignalListener += value;
            }
            remove
            {
                filteredSignalListener -= value;
            }
        }

        private SignalListener signalListener;
        public event SignalListener Signal
        {
            add
            {
                signalListener += value;
            }
            remove
            {
                signalListener -= value;
            }
        }

        public void Commit(double[] values)
        {
            // Listeners see the raw chunk before any filtering.
            if (signalListener != null) signalListener(values);
            filter.CommitFilter(values);
            // A non-final flush returns and clears the filter's output, so the detector gets each
            // filtered sample once; with SquareMinFilter that output lags the input by the half
            // window.
            var filteredData = filter.FlushFilteredData(false);
            if (filteredSignalListener != null) filteredSignalListener(filteredData);
            peakDetector.commit(filteredData);
        }

        public List<double> flushPeakAnalyze()
        {
            var dp = peakDetector.flushPeakDetection();
            // Sorted in place by Time before listeners and the analyzer see it.
            dp.Sort((x, y) => x.Time.CompareTo(y.Time));
            if (detectedPeaksListener != null) detectedPeaksListener(dp);
            return peakAnalyzer.analyzePeaks(dp);
        }

        private DetectedPeaksListener detectedPeaksListener;
        public event DetectedPeaksListener DetectedPeaks
        {
            add
            {
                detectedPeaksListener += value;
            }
            remove
            {
                detectedPeaksListener -= value;
            }
        }
    }
}
