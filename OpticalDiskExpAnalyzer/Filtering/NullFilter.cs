/*
 * Passes samples through unchanged: each commit appends to a buffer, and each flush returns
 * everything buffered and clears it, whether or not it is the last.
 */
using System.Collections.Generic;

namespace OpticalDiskExpAnalyzer.Filtering
{
    public class NullFilter : SmoothFilter
    {
        private readonly List<double> filteredData = new List<double>();

        public void CommitFilter(double[] data)
        {
            filteredData.AddRange(data);
        }

        public double[] FlushFilteredData(bool lastFlush)
        {
            var result = filteredData.ToArray();
            filteredData.Clear();
            return result;
        }
    }
}
