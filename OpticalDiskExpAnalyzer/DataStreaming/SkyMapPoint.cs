/*
 * Holds one analyzed file as a sky-map point: its time, position within its subfolder, flow
 * direction, mean value, standard deviation, pattern count and folder index. Angle and absolute
 * error are derived on each read, and points can be written as semicolon-separated CSV lines under
 * a matching header.
 */
using System;
using System.IO;

namespace OpticalDiskExpAnalyzer.DataStreaming
{
    [Serializable]
    public class SkyMapPoint
    {
        public SkyMapPoint()
        {}

        public SkyMapPoint(DateTime time, int pointIndex, int pointCount, FlowDirection direction, double value, double standardDeviation, int catchedPatternsPerPoint, int dirIndex)
            : this()
        {
            Time = time;
            PointIndex = pointIndex;
            PointCount = pointCount;
            Direction = direction;
            Value = value;
            CatchedPatternsPerPoint = catchedPatternsPerPoint;
            StandardDeviation = standardDeviation;
            DirIndex = dirIndex;
        }

        public double StandardDeviation
        {
            get;
            set;
        }

        public DateTime Time
        {
            get;
            set;
        }

        public double PlaneAngle
        {
            get
            {
                // Maps the position along the subfolder onto 360 degrees, reversed for backward.
                // Index 1 of 5 gives rate 0.25, so 90 forward and 270 backward; a PointCount of 1
                // divides 0 by 0 and gives NaN.
                var rate = PointIndex * 1.0 / (PointCount - 1);
                return 360 * (Direction == FlowDirection.FORWARD ? rate : 1.0 - rate);
            }
        }

        public double Value
        {
            get;
            set;
        }

        public int PointIndex
        {
            get;
            set;
        }

        public int PointCount
        {
            get;
            set;
        }

        public FlowDirection Direction
        {
            get;
            set;
        }

        public int CatchedPatternsPerPoint
        {
            get;
            set;
        }

        public int DirIndex
        {
            get;
            set;
        }

        public static void HeadForSerialization(TextWriter writer)
        {
            writer.WriteLine("Time;Angle;Value;Standard deviation;Num of catched patterns;Absolute error");
        }

        public void SerializeToCSV(TextWriter writer)
        {
            // Numbers and the time are turned into text with the current culture, so decimal
            // separators vary by machine.
            writer.WriteLine(Time + ";"
                             + PlaneAngle + ";"
                             + Value + ";"
                             + StandardDeviation + ";"
                             + CatchedPatternsPerPoint + ";"
                             + AbsoluteError);
        }

        public double AbsoluteError
        {
            // Standard error of the mean: SD 2 over 4 patterns gives 1; zero patterns gives
            // infinity, or NaN when SD is also 0.
            get { return StandardDeviation / Math.Sqrt(CatchedPatternsPerPoint); }
        }

        public override string ToString()
        {
            return "["+Time+"], V:" + Value + ", SD: " + StandardDeviation + ", CPPP: " + CatchedPatternsPerPoint + ", Angle: " + PlaneAngle;
        }
    }
}
