/*
 * Immutable record of one detected extremum, holding its time position, its value and whether it
 * is a maximum or a minimum. Equality compares time and value within 1e-5 and type exactly, and
 * the == and != operators route through the same comparison.
 */
namespace OpticalDiskExpAnalyzer.PeakDetection
{
    using System;

    /// <summary>
    /// Minimal / Maximal point with value at some context.
    /// </summary>
    public class PeakPoint : IEquatable<PeakPoint>
    {
        /// <summary>
        /// Context (time) position
        /// </summary>
        private readonly double time;

        /// <summary>
        /// Value
        /// </summary>
        private readonly double value;

        /// <summary>
        /// Type of Peak Point
        /// </summary>
        private readonly PeakPointType type;

        public PeakPoint(double time, double value, PeakPointType type)
        {
            this.time = time;
            this.value = value;
            this.type = type;
        }

        public double Time
        {
            get { return time; }
        }

        public double Value
        {
            get { return value; }
        }

        public PeakPointType Type
        {
            get { return type; }
        }

        #region Equals

        /// <summary>
        /// Null is never equal, and the same reference always is.
        /// </summary>
        public bool Equals(PeakPoint obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // round values to do some feasible error filtering
            return Math.Abs(obj.time - time) < 1e-5
                && Math.Abs(obj.value - value) < 1e-5
                && Equals(obj.type, type);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact runtime type, so an instance of a derived type never equals a
            // PeakPoint here.
            if (obj.GetType() != typeof(PeakPoint))
            {
                return false;
            }

            return Equals((PeakPoint)obj);
        }

        /// <summary>
        /// Combines the exact hash codes of time, value and type by multiplying by 397 and XOR-ing;
        /// unchecked lets the multiplication wrap on overflow instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = time.GetHashCode();
                result = (result * 397) ^ value.GetHashCode();
                result = (result * 397) ^ type.GetHashCode();
                return result;
            }
        }

        /// <summary>
        /// object.Equals(left, right) returns true for two nulls and false when only one is null;
        /// otherwise it calls the Equals override above.
        /// </summary>
        public static bool operator ==(PeakPoint left, PeakPoint right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(PeakPoint left, PeakPoint right)
        {
            return !Equals(left, right);
        }
        #endregion

        /// <summary>
        /// Format is [time : value @ type], for example [12 : 0.5 @ MAX].
        /// </summary>
        public override string ToString()
        {
            return "[" + time + " : " + value + " @ " + type + "]";
        }
    }
}
