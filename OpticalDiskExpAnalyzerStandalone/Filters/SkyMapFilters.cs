/*
 * Subtracts systematic offsets from sky-map point values. Both filters copy the input, order it by
 * time and average the values per direction index. They then emit new points that match the
 * originals except that each value has its direction's mean subtracted. SimpleFilter also fits a
 * cosine to the forward values of direction 0 and subtracts it at each point's plane angle.
 * SkyMapPointFilterByType picks the filter delegate for a filter type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.Statistics;
using OpticalDiskExpAnalyzer.DataStreaming;
using OpticalDiskExpAnalyzerStandalone.Gui;

namespace OpticalDiskExpAnalyzerStandalone.Filters
{
    public class SkyMapFilters
    {
        public static IList<SkyMapPoint> SimpleFilter(IList<SkyMapPoint> skyMapPoints)
        {
            // With fewer than two points the input list itself is returned, not a copy.
            if (skyMapPoints.Count < 2)
            {
                return skyMapPoints;
            }
            List<SkyMapPoint> localPoints = new List<SkyMapPoint>(skyMapPoints);

            // OrderBy is lazy, so each of the two loops below makes its own time-ordered pass over
            // the copy.
            IOrderedEnumerable<SkyMapPoint> sortedPoints = localPoints.OrderBy(point => point.Time);

            // estimate simple average values for each direction
            Dictionary<int, Accumulator> averages = new Dictionary<int, Accumulator>();
            List<double> simpleAverage = new List<double>();
            const int simpleAverageRow = 0;
            foreach (SkyMapPoint point in sortedPoints)
            {
                int dirIndex = point.DirIndex;
                if (!averages.ContainsKey(dirIndex))
                {
                    averages[dirIndex] = new Accumulator();
                }
                averages[dirIndex].Add(point.Value);
                // Only forward-direction samples of direction index 0 feed the cosine fit, and
                // they go in in time order.
                if (dirIndex == simpleAverageRow && point.Direction == FlowDirection.FORWARD)
                {
                    simpleAverage.Add(point.Value);
                }
            }

            OpticalDiskExpAnalyzer.Transform.EvaluatedCos cosCoef =
                OpticalDiskExpAnalyzer.Transform.SimpleCosTransform.EvaluateCos(simpleAverage);

            // filter the value
            List<SkyMapPoint> filteredPoints = new List<SkyMapPoint>();
            foreach (SkyMapPoint point in sortedPoints)
            {
                // For example, a value of 5.0 with a direction mean of 3.0 and a fitted cosine of
                // 0.5 gives 1.5. The plane angle is converted from degrees to radians first, so 90
                // becomes π/2.
                double filteredValue = point.Value - averages[point.DirIndex].Mean -
                                       cosCoef(point.PlaneAngle*Math.PI/180);
                // Every field but the value is copied unchanged into the new point.
                filteredPoints.Add(new SkyMapPoint(point.Time, point.PointIndex, point.PointCount, point.Direction, filteredValue,
                    point.StandardDeviation, point.CatchedPatternsPerPoint, point.DirIndex));
            }
            return filteredPoints;
        }

        /// <summary>
        /// Unlike SimpleFilter there is no size check: an empty list yields an empty result, and a
        /// single point always becomes 0.
        /// </summary>
        public static IList<SkyMapPoint> AverageFilter(IList<SkyMapPoint> skyMapPoints)
        {
            List<SkyMapPoint> localPoints = new List<SkyMapPoint>(skyMapPoints);

            IOrderedEnumerable<SkyMapPoint> sortedPoints = localPoints.OrderBy(point => point.Time);

            // estimate simple average values for each direction
            Dictionary<int, Accumulator> averages = new Dictionary<int, Accumulator>();
            foreach (SkyMapPoint point in sortedPoints)
            {
                int dirIndex = point.DirIndex;
                if (!averages.ContainsKey(dirIndex))
                {
                    averages[dirIndex] = new Accumulator();
                }
                averages[dirIndex].Add(point.Value);
            }

            List<SkyMapPoint> filteredPoints = new List<SkyMapPoint>();
            foreach (SkyMapPoint point in sortedPoints)
            {
                // For direction values 1, 2 and 3 the mean is 2, giving -1, 0 and 1.
                double filteredValue = point.Value - averages[point.DirIndex].Mean;
                filteredPoints.Add(new SkyMapPoint(point.Time, point.PointIndex, point.PointCount, point.Direction, filteredValue,
                    point.StandardDeviation, point.CatchedPatternsPerPoint, point.DirIndex));
            }
            return filteredPoints;
        }

        public static SkyMapPointsFilter SkyMapPointFilterByType(SkyMapFilterType type)
        {
            switch (type)
            {
                case SkyMapFilterType.AVERAGE_AND_SIN_FILTER:
                    return new SkyMapPointsFilter(SimpleFilter);
                case SkyMapFilterType.AVERAGE_FILTER:
                    return new SkyMapPointsFilter(AverageFilter);
                case SkyMapFilterType.NO_FILTER:
                    // Null stands for no filtering, so callers must check for it before invoking
                    // the delegate. Values outside the three handled cases throw.
                    return null;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }
    }
}
