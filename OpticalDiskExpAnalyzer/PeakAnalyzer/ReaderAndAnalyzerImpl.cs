/*
 * Feeds every chunk from a Reader into a CompoundPeakAnalyzer, then keeps the list that the
 * analyzer flushes as the result set. ReadAndAnalyze does the work once, and Average,
 * StandardDeviation and PointCount each call it first, so any of them can be the first call and
 * later calls reuse the cached list. The three events pass subscriptions straight through to the
 * compound analyzer.
 */
namespace OpticalDiskExpAnalyzer.PeakAnalyzer
{
    using System;
    using System.Collections.Generic;
    using OpticalDiskExpAnalyzer.PeakDetection;
    using OpticalDiskExpAnalyzer.Reader;

    /// <summary>
    /// Reads and analyzes peaks required from experiment raw binary format
    /// </summary>
    [Serializable]
    public class ReaderAndAnalyzerImpl : MarshalByRefObject, ReaderAndAnalyzer
    {
        private readonly Reader reader;

        private readonly CompoundPeakAnalyzer compoundPeakAnalyzer;

        /// <summary>
        /// Null until the first ReadAndAnalyze finishes, so a non-null value also serves as the
        /// already-analyzed flag.
        /// </summary>
        private List<double> peakAnalyze; // cached

        public ReaderAndAnalyzerImpl(Reader reader, CompoundPeakAnalyzer compoundPeakAnalyzer)
        {
            this.reader = reader;
            this.compoundPeakAnalyzer = compoundPeakAnalyzer;
        }

        /// <summary>
        /// This method will do the actual reading and analyzation for you, this could take a while ;)
        /// </summary>
        public void ReadAndAnalyze()
        {
            // Second and later calls return at once, so the consumed reader is never read again.
            if (peakAnalyze != null)
            {
                return;
            }

            while (!reader.IsEOF())
            {
                compoundPeakAnalyzer.Commit(reader.ReadNextValues());
            }

            // The flush comes after the loop so the analyzer has seen every chunk before producing
            // the list.
            peakAnalyze = compoundPeakAnalyzer.flushPeakAnalyze();
        }

        public double Average()
        {
            ReadAndAnalyze();

            double sum = 0;
            foreach (double value in peakAnalyze)
            {
                sum += value;
            }

            // An empty list gives 0 / 0, which is NaN for doubles.
            return sum / peakAnalyze.Count;
        }

        public double StandardDeviation()
        {
            ReadAndAnalyze();

            double average = Average();
            double standardDeviation = 0;
            foreach (double singleValue in peakAnalyze)
            {
                standardDeviation += Math.Pow(singleValue - average, 2);
            }

            // Sample standard deviation divides by n - 1: values 1, 2 and 3 have average 2, their
            // squared deviations sum to 2, and 2 / 2 = 1 gives a result of 1.
            return Math.Sqrt(standardDeviation / (peakAnalyze.Count - 1));
        }

        public int PointCount()
        {
            ReadAndAnalyze();

            return peakAnalyze.Count;
        }

        public List<double> PeakAnalyze
        {
            // Returns null if ReadAndAnalyze has not run yet, because unlike the methods above
            // this getter does not trigger the read.
            get { return peakAnalyze; }
        }

        public event SignalListener Signal
        {
            // No handler list is kept here; adding and removing go straight to the compound
            // analyzer.
            add { compoundPeakAnalyzer.Signal += value; }
            remove { compoundPeakAnalyzer.Signal -= value; }
        }

        public event SignalListener FilteredSignal
        {
            add { compoundPeakAnalyzer.FilteredSignal += value; }
            remove { compoundPeakAnalyzer.FilteredSignal -= value; }
        }

        public event DetectedPeaksListener DetectedPeaks
        {
            add { compoundPeakAnalyzer.DetectedPeaks += value; }
            remove { compoundPeakAnalyzer.DetectedPeaks -= value; }
        }
    }
}
