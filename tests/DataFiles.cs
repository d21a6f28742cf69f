using System;
using System.IO;

namespace OpticalDiskExpAnalyzer.Tests
{
    /// <summary>
    /// Writes generated data files in the experiment's format: raw big-endian float32 samples
    /// </summary>
    public static class DataFiles
    {
        /// <summary>
        /// Each period is 200 samples, so n periods make n * 200 float32 values of 4 bytes each.
        /// </summary>
        public const int SamplesPerPeriod = 200;

        /// <summary>
        /// cos x + h cos 2x: the two-point analyzer gives 1 - arccos(-1 / 4h) / pi for each period (1/3 for h = 0.5)
        /// </summary>
        public static double Wave(int sample, double secondHarmonic)
        {
            var x = 2 * Math.PI * sample / SamplesPerPeriod;
            return Math.Cos(x) + secondHarmonic * Math.Cos(2 * x);
        }

        public static double ExpectedValue(double secondHarmonic)
        {
            // Defined only for |h| >= 0.25; below that the arccos argument leaves [-1, 1] and the
            // result is NaN. For h = 1: 1 - arccos(-0.25) / pi ≈ 0.42.
            return 1 - Math.Acos(-1 / (4 * secondHarmonic)) / Math.PI;
        }

        public static string Write(string path, int periods, double secondHarmonic)
        {
            var bytes = new byte[periods * SamplesPerPeriod * 4];
            for (var i = 0; i < periods * SamplesPerPeriod; i++)
            {
                var sample = BitConverter.GetBytes((float) Wave(i, secondHarmonic));
                // BitConverter gives host byte order; on a little-endian host the reversal yields
                // the big-endian order the format needs.
                Array.Reverse(sample);
                sample.CopyTo(bytes, i * 4);
            }
            return WriteBytes(path, bytes);
        }

        public static string WriteBytes(string path, byte[] bytes)
        {
            // Creates the parent directories so that nested paths such as run0/forward can be
            // written.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            return path;
        }

        public static string NewDirectory()
        {
            var path = Path.Combine(Path.GetTempPath(), "odea-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
