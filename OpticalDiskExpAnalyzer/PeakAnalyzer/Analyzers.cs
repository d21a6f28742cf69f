/*
 * Builds analyzer factories that, for each stream, assemble a float reader feeding a compound
 * analyzer made of a filter, a peak detector and a two-point peak analysis. The two variants
 * differ only in the detector, and factoryByType picks one from an AnalyzerType. Every
 * CreateAnalyzer call builds new filter and detector objects, so the stateful filter is never
 * shared between files or threads.
 */
using System;
using System.IO;
using OpticalDiskExpAnalyzer.Filtering;
using OpticalDiskExpAnalyzer.PeakDetection;
using OpticalDiskExpAnalyzer.Reader;

namespace OpticalDiskExpAnalyzer.PeakAnalyzer
{
    public class Analyzers : MarshalByRefObject
    {
        public static ReaderAndAnalyzerFactory floatReaderAndSquareFilter(int halfWindowSize)
        {
            return new DelegateImpl(stream =>
                                       new ReaderAndAnalyzerImpl(new FloatReader(stream),
                                                                 new CompoundPeakAnalyzerImpl(new TwoPointPeakAnalyzer(),
                                                                                              new PeakDetectorImpl(),
                                                                                              new SquareMinFilter(halfWindowSize))));
        }

        public static ReaderAndAnalyzerFactory floatReaderSquareFilterAndSquarePeakDetector(int halfWindowSize)
        {
            return new DelegateImpl(stream =>
                                new ReaderAndAnalyzerImpl(new FloatReader(stream), new CompoundPeakAnalyzerImpl(
                                    new TwoPointPeakAnalyzer(),
                                    new SquareMinPeakDetector(halfWindowSize),
                                    new SquareMinFilter(halfWindowSize))));
        }

        private delegate ReaderAndAnalyzer ReaderAndAnalyzerFactoryDelegate(Stream stream);

        /// <summary>
        /// Adapts a lambda to the abstract factory class, which derives from MarshalByRefObject and
        /// so can be used from another application domain through a proxy.
        /// </summary>
        private class DelegateImpl : ReaderAndAnalyzerFactory
        {
            private readonly ReaderAndAnalyzerFactoryDelegate factoryDelegate;

            public DelegateImpl(ReaderAndAnalyzerFactoryDelegate factoryDelegate)
            {
                this.factoryDelegate = factoryDelegate;
            }

            public override ReaderAndAnalyzer CreateAnalyzer(Stream stream)
            {
                return factoryDelegate(stream);
            }
        }

        public ReaderAndAnalyzerFactory factoryByType(AnalyzerType type, int halfWindowSize)
        {
            switch (type)
            {
                case AnalyzerType.SIMPLE_PEAK_DETECTOR:
                    return floatReaderAndSquareFilter(halfWindowSize);
                case AnalyzerType.SQUARE_MIN_PEAK_DETECTOR:
                    return floatReaderSquareFilterAndSquarePeakDetector(halfWindowSize);
                default:
                    // Any type without a case here throws rather than falling back to a default.
                    throw new ArgumentOutOfRangeException("type");
            }
        }
    }
}
