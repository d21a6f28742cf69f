/*
 * Finds extrema in a stream of samples by watching for a sign change between successive
 * differences. It then waits for halfWindowSize further samples, so that the window of the last 2
 * × halfWindowSize + 1 samples is centred on the turning point. A least-squares parabola is fitted
 * to that window, and its vertex, if it falls inside the window, is committed as a peak with a
 * time between samples. State carries over between commit calls, so one stream may arrive in any
 * number of chunks.
 */
namespace OpticalDiskExpAnalyzer.PeakDetection
{
    using System;
    using System.Collections.Generic;
    using MathNet.Numerics.LinearAlgebra;

    /// <summary>
    /// Peak Detection class (detects minimal / max points) using soothed polynomial of degree two (over peak points).
    /// </summary>
    public class SquareMinPeakDetector : PeakDetectorBase
    {
        private readonly int halfWindowSize;

        private readonly int windowSize;

        private readonly Queue<double> windowValues = new Queue<double>();

        /// <summary>
        /// Index of a pending turning point, or -1 when none is waiting for its window to fill.
        /// </summary>
        private int minMaxDetectedAt = -1;

        /// <summary>
        /// cf(di)
        /// </summary>
        private double delta;

        /// <summary>
        /// cf(di-1)
        /// </summary>
        private double prevPoint;

        /// <summary>
        /// Total number of data-points
        /// </summary>
        private int count;

        public SquareMinPeakDetector(int halfWindowSize)
        {
            this.halfWindowSize = halfWindowSize;
            // Odd window size with the turning point in the middle: halfWindowSize 2 gives 5.
            windowSize = halfWindowSize * 2 + 1;
        }

        private void analyzeForMinMax(double value)
        {
            double currentDelta = value - prevPoint;

            // At count 0 prevPoint is still the default 0, and at count 1 delta is measured from
            // it, so sign comparisons start from the third sample.
            if (count > 1)
            {
                // A sign change, or a flat step followed by movement, marks the previous sample
                // (count - 1) as the turning point.
                if (delta * currentDelta < 0 || (delta == 0 && currentDelta != 0))
                {
                    minMaxDetectedAt = count - 1;
                }
            }

            delta = currentDelta;
            prevPoint = value;
        }

        public override void commit(double[] values)
        {
            foreach (double value in values)
            {
                pushToWindowValues(value);

                // Differences are only tracked while no turning point is pending.
                if (minMaxDetectedAt < 0)
                {
                    analyzeForMinMax(value);
                }

                // Example with halfWindowSize 2: a turning point at index 10 is found at count 11
                // and fitted at count 12, when the window holds indexes 8 to 12.
                if (minMaxDetectedAt >= 0 && (count - minMaxDetectedAt) >= halfWindowSize)
                {
                    analyzeWindowValues();
                    minMaxDetectedAt = -1;
                }

                count++;
            }
        }

        private void pushToWindowValues(double d)
        {
            windowValues.Enqueue(d);
            if (windowValues.Count > windowSize)
            {
                windowValues.Dequeue();
            }
        }

        private void analyzeWindowValues()
        {
            double n = windowValues.Count;

            // x runs from 0 to n - 1 across the window, and these power sums build the normal
            // equations of the least-squares fit.
            double x = 0;
            double x2 = 0;
            double x3 = 0;
            double x4 = 0;

            double y = 0;
            double xy = 0;
            double x2y = 0;

            int xcoef = 0;
            foreach (double windowValue in windowValues)
            {
                x += xcoef;
                x2 += xcoef * xcoef;
                x3 += xcoef * xcoef * xcoef;
                x4 += xcoef * xcoef * xcoef * xcoef;

                y += windowValue;
                xy += windowValue * xcoef;
                x2y += windowValue * xcoef * xcoef;
                xcoef++;
            }

            // [a, b, c] - solve linear equation system, finding coefficients for f(x) = a x^2 + b x + c

            Matrix matrix = Matrix.Create(new[,]
                            {
                                { x4, x3, x2 },
                                { x3, x2, x },
                                { x2, x, n }
                            });

            Vector res = new Vector(new[] { x2y, xy, y });
            // Math.NET solves the 3×3 system, giving a single column that holds a, b and c.
            matrix = matrix.SolveRobust(res.ToColumnMatrix());

            Vector col = matrix.GetColumnVector(0);
            double a = col[0];
            double b = col[1];
            double c = col[2];

            // Vertex of the parabola, where its derivative is zero, measured in window
            // coordinates.
            double derivativeIsZeroPoint = -b / (2 * a);
            // Only a vertex strictly inside the window is committed; otherwise nothing is recorded
            // for this turning point.
            if (derivativeIsZeroPoint > 0 && derivativeIsZeroPoint < windowValues.Count)
            {
                // count is the current sample's index, so window x = 0 is index count - n + 1;
                // with n 5, count 12 and vertex 2 the time is 10. a < 0 opens downward, which
                // makes the point a maximum.
                commitPeakPoint(
                    count - windowValues.Count + derivativeIsZeroPoint + 1,
                    a * derivativeIsZeroPoint * derivativeIsZeroPoint + b * derivativeIsZeroPoint + c,
                                a < 0);
            }
        }
    }
}
