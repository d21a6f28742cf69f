namespace OpticalDiskExpAnalyzer.PeakDetection
{
    using System.Collections.Generic;

    /// <summary>
    /// PeakDetector base class - does a minimal / maximum point deduction based on any numerical differentiation methods.
    /// </summary>
    public abstract class PeakDetectorBase : PeakDetector
    {
        /// <summary>
        /// Holds the detected peaks
        /// </summary>
        private List<PeakPoint> peakPoints = new List<PeakPoint>();

        public abstract void commit(double[] values);

        /// <summary>
        /// time is whatever the subclass passes, here a sample index; maximum selects MAX or MIN.
        /// </summary>
        protected void commitPeakPoint(double time, double value, bool maximum)
        {
            peakPoints.Add(new PeakPoint(time, value, maximum ? PeakPointType.MAX : PeakPointType.MIN));
        }

        public virtual List<PeakPoint> flushPeakDetection()
        {
            // Hands the list to the caller and starts a fresh one, so later commits never alter a
            // returned result.
            List<PeakPoint> result = peakPoints;
            peakPoints = new List<PeakPoint>();

            return result;
        }
    }

    /// <summary>
    /// Reports a turn where the sign of the first difference flips; the extremum is the previous
    /// sample.
    /// </summary>
    public class PeakDetectorImpl : PeakDetectorBase
    {
        private double delta;

        private double prevPoint;

        private int count;

        public override void commit(double[] values)
        {
            foreach (double point in values)
            {
                double newDelta = point - prevPoint;
                // Requires a sign flip between successive differences. The count guard skips the
                // first samples, whose difference is taken against the initial 0. A zero
                // difference never counts as a flip.
                if (count > 2 && delta * newDelta < 0)
                {
                    // здесь минмакс, прямо сейчас, val у нас уже задержанное на один
                    commitPeakPoint(count - 1, prevPoint, delta > 0);
                }

                delta = newDelta;
                prevPoint = point;
                count++;
            }
        }

        public override List<PeakPoint> flushPeakDetection()
        {
            // Sample indices restart at 0 for the next run of commits.
            count = 0;
            return base.flushPeakDetection();
        }
    }
}
