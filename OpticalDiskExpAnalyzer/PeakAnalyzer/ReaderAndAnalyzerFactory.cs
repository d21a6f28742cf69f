/*
 * Creates an analyzer for an input stream; the extension opens a named file read-only, shared for
 * reading, and hands the stream to the analyzer without disposing it here.
 */
using System;
using System.IO;

namespace OpticalDiskExpAnalyzer.PeakAnalyzer
{
    public abstract class ReaderAndAnalyzerFactory : MarshalByRefObject
    {
        public abstract ReaderAndAnalyzer CreateAnalyzer(Stream stream);
    }

    public static class ReaderAndAnalyzerFactorySugar
    {
        public static ReaderAndAnalyzer CreateAnalyzer(this ReaderAndAnalyzerFactory factory, string fileName)
        {
            return factory.CreateAnalyzer(File.Open(fileName,FileMode.Open, FileAccess.Read, FileShare.Read));
        }
    }
}
