using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OpticalDiskExpAnalyzer.Filtering;
using OpticalDiskExpAnalyzer.PeakAnalyzer;
using OpticalDiskExpAnalyzer.PeakDetection;
using Xunit;

namespace OpticalDiskExpAnalyzer.Tests
{
    public class AnalysisTests
    {
        private const int HalfWindow = 5;

        [Theory]
        [InlineData(AnalyzerType.SIMPLE_PEAK_DETECTOR)]
        [InlineData(AnalyzerType.SQUARE_MIN_PEAK_DETECTOR)]
        public void AnalyzesADataFileIntoOneValuePerPeriod(AnalyzerType type)
        {
            var file = DataFiles.Write(Path.Combine(DataFiles.NewDirectory(), "test_0.txt"), 40, 0.5);

            var analyzer = new Analyzers().factoryByType(type, HalfWindow).CreateAnalyzer(file);

            // One value per period; up to four of the 40 periods may give none.
            Assert.Equal(1.0 / 3, analyzer.Average(), 2);
            Assert.InRange(analyzer.StandardDeviation(), 0, 0.01);
            Assert.InRange(analyzer.PointCount(), 36, 39);
        }

        [Fact]
        public void AFileWhoseLengthIsNotAMultipleOfFourIsCorrupted()
        {
            // 402 bytes: 100 four-byte samples and 2 bytes left over.
            var file = DataFiles.WriteBytes(Path.Combine(DataFiles.NewDirectory(), "test_0.txt"), new byte[4 * 100 + 2]);

            var analyzer = new Analyzers().factoryByType(AnalyzerType.SIMPLE_PEAK_DETECTOR, HalfWindow).CreateAnalyzer(file);

            // Assert.Throws needs exactly Exception, not a subclass.
            Assert.StartsWith("Corrupted stream", Assert.Throws<Exception>(() => analyzer.ReadAndAnalyze()).Message);
        }

        [Fact]
        public void EventsCarryTheDataReadTheSmoothedDataAndThePeaksFound()
        {
            const int periods = 10;
            var file = DataFiles.Write(Path.Combine(DataFiles.NewDirectory(), "test_0.txt"), periods, 0.5);
            var analyzer = new Analyzers().factoryByType(AnalyzerType.SIMPLE_PEAK_DETECTOR, HalfWindow).CreateAnalyzer(file);
            var signal = new List<double>();
            var filtered = new List<double>();
            var peaks = new List<PeakPoint>();
            analyzer.Signal += values => signal.AddRange(values);
            analyzer.FilteredSignal += values => filtered.AddRange(values);
            analyzer.DetectedPeaks += detected => peaks.AddRange(detected);

            analyzer.ReadAndAnalyze();

            // Samples are stored as float, so the expected values go through float before
            // comparing exactly.
            Assert.Equal(Enumerable.Range(0, periods * DataFiles.SamplesPerPeriod).Select(i => (double) (float) DataFiles.Wave(i, 0.5)), signal);
            // The last HalfWindow samples get no filtered value. Filtered values line up with the
            // samples of the same index.
            Assert.Equal(signal.Count - HalfWindow, filtered.Count);
            Assert.All(Enumerable.Range(0, filtered.Count), i => Assert.Equal(signal[i], filtered[i], 1e-3));
            // each period: a maximum at 0 (1.5), minima at 1/3 and 2/3 (-0.75), a lower maximum at 1/2 (-0.5)
            Assert.InRange(peaks.Count, 4 * periods - 2, 4 * periods);
            Assert.All(peaks, peak => Assert.Equal(DataFiles.Wave((int) peak.Time, 0.5), peak.Value, 1e-3));
            Assert.Equal(periods - 1, peaks.Count(peak => peak.Type == PeakPointType.MAX && peak.Value > 1.49));
            Assert.Equal(2 * periods, peaks.Count(peak => peak.Type == PeakPointType.MIN && peak.Value < -0.74));
        }

        [Fact]
        public void TheFilterGivesTheSameDataForChunksShorterThanItsWindow()
        {
            var data = Enumerable.Range(0, 100).Select(i => DataFiles.Wave(i * 20, 0.5)).ToArray();
            var whole = new SquareMinFilter(HalfWindow);
            whole.CommitFilter(data);
            var chunked = new SquareMinFilter(HalfWindow);
            var filtered = new List<double>();

            // Chunks of 3 samples; the last has just one, since 100 = 33 * 3 + 1.
            for (var i = 0; i < data.Length; i += 3)
            {
                chunked.CommitFilter(data.Skip(i).Take(3).ToArray());
                // Flushing after each chunk must give, in total, the same values as one flush over
                // all the data.
                filtered.AddRange(chunked.FlushFilteredData(false));
            }

            Assert.Equal(whole.FlushFilteredData(false), filtered);
        }
    }
}
