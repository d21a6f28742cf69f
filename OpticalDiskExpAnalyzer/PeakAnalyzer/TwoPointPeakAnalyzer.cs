/*
 * Slides a six-peak window along the detected peaks and tests each window for types in the order
 * MAX, MIN, MAX, MIN, MAX, MIN, with the first maximum not below the second. For each matching
 * window it records where the middle minimum lies between the outer two minima, as a fraction of
 * their time span.
 */
namespace OpticalDiskExpAnalyzer.PeakAnalyzer
{
    using System.Collections.Generic;
    using System.Linq;
    using OpticalDiskExpAnalyzer.PeakDetection;

    /// <summary>
    /// Works in predefined conditions only
    /// </summary>
    public class TwoPointPeakAnalyzer : PeakAnalyzer
    {
        /// <summary>
        /// Number of consecutive peaks examined in each window.
        /// </summary>
        private const int chunkSize = 6;

        public List<double> analyzePeaks(IList<PeakPoint> peaks)
        {
            List<double> analyzeResult = new List<double>();

            List<PeakPoint> peakPoints = new List<PeakPoint>(peaks);
            // Window starts run from 0 through Count - 7, so with fewer than seven peaks the
            // result is empty.
            for (int pos = 0; pos < peaks.Count - chunkSize; pos++)
            {
                PeakPoint[] peakPointsChunk = peakPoints.GetRange(pos, chunkSize).ToArray();
                analyzePeakChunk(peakPointsChunk, analyzeResult);
            }

            return analyzeResult;
        }

        private static void analyzePeakChunk(PeakPoint[] peakPoints, IList<double> analyzeResult)
        {
            if (peakPoints.Length != chunkSize)
            {
                return;
            }

            if (peakPoints[0].Type != PeakPointType.MAX)
            {
                return;
            }

            if (peakPoints[1].Type != PeakPointType.MIN)
            {
                return;
            }

            if (peakPoints[2].Type != PeakPointType.MAX)
            {
                return;
            }

            // Rejects the window when the first maximum is lower than the second; equal values
            // pass.
            if (peakPoints[0].Value < peakPoints[2].Value)
            {
                return;
            }

            if (peakPoints[3].Type != PeakPointType.MIN)
            {
                return;
            }

            if (peakPoints[4].Type != PeakPointType.MAX)
            {
                return;
            }

            if (peakPoints[5].Type != PeakPointType.MIN)
            {
                return;
            }

            // Example: minima at times 10, 16 and 30 give (16 - 10) / (30 - 10) = 0.3.
            double predictedMinimum = (peakPoints[3].Time - peakPoints[1].Time) /
                       (peakPoints[5].Time - peakPoints[1].Time);

            analyzeResult.Add(predictedMinimum);
        }
    }
}
