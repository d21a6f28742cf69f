/*
 * Smooths a sample stream in chunks with a least-squares quadratic fit over a sliding window of
 * 2M+1 samples, M being halfWindowSize. The first M samples pass through raw, each full window
 * yields its smoothed centre, and the last flush appends the final M raw samples, so output length
 * matches input. The window persists across CommitFilter calls, and the filter is closed after a
 * last flush.
 */
using System;
using System.Collections.Generic;

namespace OpticalDiskExpAnalyzer.Filtering
{
    public class SquareMinFilter : SmoothFilter
    {
        private readonly int halfWindowSize;
        private readonly int windowSize;
        /// <summary>
        /// Weights by distance from the window centre, computed once in Initialize.
        /// </summary>
        private double[] Mn;
        private bool isClosed = false;
        private readonly Queue<double> windowQueue = new Queue<double>();
        private readonly List<double> filteredData = new List<double>();


        public SquareMinFilter(int halfWindowSize)
        {
            this.halfWindowSize = halfWindowSize;
            windowSize = halfWindowSize * 2 + 1;
            Initialize();
        }

        public void CommitFilter(double[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (windowQueue.Count < windowSize)
                {
                    while (windowQueue.Count < windowSize && i < data.Length)
                    {
                        windowQueue.Enqueue(data[i]);
                        if (windowQueue.Count <= halfWindowSize)
                        {
                            filteredData.Add(data[i]);
                        }
                        i++;
                    }
                    // The inner loop left i one past the last sample taken; stepping back lets the
                    // for loop's increment land on the next new one.
                    i--;
                    // The window is still short, so more data must come in a later call.
                    if (windowQueue.Count < windowSize) break;
                }
                else
                {
                    windowQueue.Dequeue();
                    windowQueue.Enqueue(data[i]);
                }

                if (windowQueue.Count != windowSize)
                    throw new Exception("assertion failed: dataQueue.Count == windowSize");

                var windowArray = windowQueue.ToArray();

                var filteredPixel = DoFilter(windowArray);

                filteredData.Add(filteredPixel);
            }
        }

        public double[] FlushFilteredData(bool lastFlush)
        {
            if (isClosed) throw new Exception("Already closed filter");

            if (lastFlush)
            {
                var windowArray = windowQueue.ToArray();

                for (var i = halfWindowSize + 1; i < windowSize; i++)
                {
                    filteredData.Add(windowArray[i]);
                }

                isClosed = true;
                // Returns everything since the previous flush, raw tail included; any later flush
                // throws.
                return filteredData.ToArray();
            }
            var result = filteredData.ToArray();
            filteredData.Clear();
            return result;
        }

        private void Initialize()
        {
            var M = halfWindowSize;
            double S4 = 0;
            double S2 = 0;
            double N = windowSize;
            for (var j = -M; j < M + 1; j++)
            {
                S2 += Math.Pow(j, 2);
                S4 += Math.Pow(j, 4);
            }

            var S22 = Math.Pow(S2, 2);
            var div = 1 / (N*S4 - S22);
            Mn = new double[M + 1];
            for (var n = 0; n < M + 1; n++)
            {
                // For M 2: S2 is 10, S4 is 34 and N is 5, so the weights are 34/70, 24/70 and
                // -6/70, matching five-point Savitzky–Golay smoothing.
                Mn[n] = (S4 - S2*Math.Pow(n, 2))*div;
            }
        }

        private double DoFilter(double[] windowArray)
        {
            var result = windowArray[halfWindowSize]*Mn[0];
            for (int i = 1; i < halfWindowSize + 1; i++)
            {
                // Symmetric weights let each pair at distance i share one multiplication.
                result += (windowArray[halfWindowSize - i] + windowArray[halfWindowSize + i])*Mn[i];
            }
            return result;
        }
    }
}
