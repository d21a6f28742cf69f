/*
 * Holds the summary statistics of one analyzed data file (point count, mean, standard deviation)
 * together with the settings used to produce it, and derives the standard error from them. On
 * construction it starts watching that file. When the file is rewritten and can be opened, or when
 * the analyzer type, filter window or sample rate setter is used, it stops watching and queues a
 * fresh analysis on the thread pool through the single-point analyzer it was given.
 */
using System;
using OpticalDiskExpAnalyzer.PeakAnalyzer;

namespace OpticalDiskExpAnalyzerStandalone.DataStreaming
{
    public class AnalyzeReport
    {
        private readonly int pointCount;
        private readonly double standardDeviation;
        private readonly double average;
        private readonly string filePath;
        private readonly OpticalDiskExpAnalyzerStandalone.Gui.SinglePointAnalyzer singlePointAnalyzer;
        private int filterWindowSize;
        private AnalyzerType analyzerType;
        private int sampleRate;
        private System.IO.FileSystemWatcher watcher;

        /// <summary>
        ///   Creates AnalyzeReport from the statistics of the given reader and analyzer
        /// </summary>
        /// <param name="readerAndAnalyzer"></param>
        /// <param name="filePath"></param>
        /// <param name="analyzerType"></param>
        /// <param name="filterWindowSize"></param>
        /// <param name="sampleRate"></param>
        public AnalyzeReport(ReaderAndAnalyzer readerAndAnalyzer, string filePath, AnalyzerType analyzerType, int filterWindowSize,
            int sampleRate, OpticalDiskExpAnalyzerStandalone.Gui.SinglePointAnalyzer singlePointAnalyzer)
            : this(readerAndAnalyzer.PointCount(), readerAndAnalyzer.StandardDeviation(), readerAndAnalyzer.Average(),
                filePath, analyzerType, filterWindowSize, sampleRate,
                singlePointAnalyzer)
        {
        }

        public AnalyzeReport(int pointCount, double standardDeviation, double average, string filePath, AnalyzerType analyzerType,
            int filterWindowSize, int sampleRate, OpticalDiskExpAnalyzerStandalone.Gui.SinglePointAnalyzer singlePointAnalyzer)
        {
            this.pointCount = pointCount;
            this.singlePointAnalyzer = singlePointAnalyzer;
            this.standardDeviation = standardDeviation;
            this.average = average;
            this.filePath = filePath;
            this.analyzerType = analyzerType;
            this.filterWindowSize = filterWindowSize;
            this.sampleRate = sampleRate;
            // The watcher is set up last, after filePath is stored, because its directory and
            // file-name filter are both taken from that path.
            initFileWatcher();
        }

        private void initFileWatcher()
        {
            watcher = new System.IO.FileSystemWatcher
            {
                Path = System.IO.Path.GetDirectoryName(filePath),
                Filter = System.IO.Path.GetFileName(filePath),
                NotifyFilter = System.IO.NotifyFilters.LastWrite
            };
            // Runs whenever the file's last-write time changes. The file is opened with read-only
            // sharing and closed at once, only as a probe: that open fails with IOException while
            // another process still holds the file for writing, so re-analysis starts only once
            // the writer has let go.
            watcher.Changed += (sender, e) =>
            {
                try
                {
                    var stream = System.IO.File.Open(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read,
                        System.IO.FileShare.Read);
                    stream.Close();

                    Invalidate();
                }
                catch (System.IO.IOException)
                {
                    // the file is still being written by another process
                }
            };
            watcher.EnableRaisingEvents = true;
        }

        public int PointCount
        {
            get { return pointCount; }
        }

        public double StandardDeviation
        {
            get { return standardDeviation; }
        }

        public double Average
        {
            get { return average; }
        }

        public double AbsoluteError
        {
            // This is the standard error of the mean. For a standard deviation of 2.0 over 4
            // points it is 2.0 / 2 = 1.0. With zero points the double division gives infinity, or
            // NaN if the deviation is also zero.
            get { return standardDeviation/System.Math.Sqrt(pointCount); }
        }

        public string FileName
        {
            get { return System.IO.Path.GetFileName(filePath); }
        }

        public int FilterWindowSize
        {
            get { return filterWindowSize; }
            // Each setter stores the new value before calling Invalidate, so the queued
            // re-analysis reads the updated field.
            set
            {
                filterWindowSize = value;
                Invalidate();
            }
        }

        public AnalyzerType AnalyzerType
        {
            get { return analyzerType; }
            set
            {
                analyzerType = value;
                Invalidate();
            }
        }

        public int SampleRate
        {
            get { return sampleRate; }
            set
            {
                sampleRate = value;
                Invalidate();
            }
        }

        private void Invalidate()
        {
            // this report is replaced by the re-analysis, which watches the file in its place
            watcher.EnableRaisingEvents = false;
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                // The lambda reads analyzerType and filterWindowSize when the pool thread runs it,
                // not when it is queued.
                singlePointAnalyzer.AnalyzePoint(analyzerType, filterWindowSize);
            });
        }
    }
}
