/*
 * Draws a list of sky map points as coloured dots through a Renderer delegate. Each point's plane
 * angle sets x across the pane, its time sets y between the earliest and latest times, and its
 * value picks a hue between the smallest and largest values. Render recomputes those bounds before
 * drawing, so each call reflects the list as it is at that moment.
 */
namespace OpticalDiskExpAnalyzer.Visualization
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using OpticalDiskExpAnalyzer.DataStreaming;

    public class SkyMapRenderer
    {
        #region SkyMapPoints

        #region Fields

        private readonly IList<SkyMapPoint> skyMapPoints;

        private readonly double width;

        private readonly double height;

        private readonly Renderer renderer;

        /// <summary>
        /// Bounds set by RecalculateSkyMapDimensions and read by the scaling and colouring helpers.
        /// </summary>
        private DateTime minTime;

        private DateTime maxTime;

        private double maxValue;

        private double minValue;
        #endregion

        public SkyMapRenderer(IList<SkyMapPoint> skyMapPoints, double width, double height, Renderer renderer)
        {
            this.skyMapPoints = skyMapPoints;
            this.renderer = renderer;
            this.height = height;
            this.width = width;
        }

        /// <summary>
        /// Returns the constructor's list unchanged, and every pass reads points through it.
        /// </summary>
        private IList<SkyMapPoint> FilteredSkyMapPoints
        {
            get
            {
                return skyMapPoints;
            }
        }

        private void RecalculateSkyMapDimensions()
        {
            // An empty list keeps the bounds from the previous Render.
            if (FilteredSkyMapPoints.Count == 0)
            {
                return;
            }

            minTime = DateTime.MaxValue;
            maxTime = DateTime.MinValue;

            minValue = Double.MaxValue;
            maxValue = Double.MinValue;

            foreach (SkyMapPoint skyMapPoint in FilteredSkyMapPoints)
            {
                minTime = DateTime.Compare(skyMapPoint.Time, minTime) < 0 ? skyMapPoint.Time : minTime;
                maxTime = DateTime.Compare(skyMapPoint.Time, maxTime) > 0 ? skyMapPoint.Time : maxTime;

                minValue = Math.Min(minValue, skyMapPoint.Value);
                maxValue = Math.Max(maxValue, skyMapPoint.Value);
            }
        }
        #endregion
        #region Rendering

        public void Render()
        {
            RecalculateSkyMapDimensions();
            paintSkyMapAsDots();
        }

        private void paintSkyMapAsDots()
        {
            foreach (SkyMapPoint skyMapPoint in FilteredSkyMapPoints)
            {
                DrawSkyMapPoint(skyMapPoint);
            }
        }

        #region Non - static Methods

        private void DrawSkyMapPoint(SkyMapPoint skyMapPoint)
        {
            // Fewer than two points draws nothing, since a single point would otherwise be divided
            // by a zero time span.
            if (FilteredSkyMapPoints.Count < 2)
            {
                return;
            }

            PointF pt = GetScaleToPane(skyMapPoint);
            double valueRatio = GetValueRatio(skyMapPoint);
            Color color = ColorByValueRatio(valueRatio);

            renderer.Invoke(pt.X, pt.Y, color);
        }
        #endregion

        private static Color ColorByValueRatio(double valueRatio)
        {
            // Hue runs from 0 (red) at the minimum value to 5/6 (magenta) at the maximum, so the
            // two ends never share a colour.
            return ColorUtils.ColorFromHSV(valueRatio * 5d / 6d, 1, 1);
        }

        private double GetValueRatio(SkyMapPoint skyMapPoint)
        {
            // When all values are equal, every point gets ratio 0 instead of a division by zero.
            if (maxValue == minValue)
            {
                return 0.0;
            }

            return (skyMapPoint.Value - minValue) / (maxValue - minValue);
        }

        private PointF GetScaleToPane(SkyMapPoint skyMapPoint)
        {
            // Fraction of the time span, with the earliest point at 0 and the latest at 1.
            double y = skyMapPoint.Time.Subtract(minTime).TotalSeconds / maxTime.Subtract(minTime).TotalSeconds;

            PointF pt = new PointF((float)(skyMapPoint.PlaneAngle / 360d), (float)y);

            var aMatrix = new Matrix();

            // Scales the unit square to the pane: angle 90 with width 400 gives x 100, and a time
            // halfway through the span with height 300 gives y 150.
            aMatrix.Scale((float)width, (float)height);

            var pts = new[] { pt };
            aMatrix.TransformPoints(pts);
            pt = pts[0];

            return pt;
        }
        #endregion
    }
}
