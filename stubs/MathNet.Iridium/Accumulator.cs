// Stand-in for the old Math.NET Iridium Accumulator (no registry serves it): only the members that
// OpticalDiskExpAnalyzerStandalone's SkyMapFilters calls. The work is handed on to MathNet.Numerics 5.0.0.
namespace MathNet.Numerics.Statistics
{
    public class Accumulator
    {
        private readonly RunningStatistics statistics = new RunningStatistics();

        public void Add(double value)
        {
            statistics.Push(value);
        }

        public double Mean
        {
            get { return statistics.Mean; }
        }
    }
}
