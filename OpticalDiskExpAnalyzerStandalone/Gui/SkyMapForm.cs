/*
 * Computes sky map points for a chosen experiment directory and draws them as dots, and can export
 * the shown points as CSV. ComputeDirectory creates one analyzer factory per processor, all using
 * the analyzer type and half-window fixed when the form was built. It wraps the directory in a
 * SkyMapContainerImpl and starts the computation, and the container's progress and change
 * callbacks are passed to the UI thread through BeginInvoke. Painting and export both read
 * ShownPoints, so the filter chosen in the box applies to both.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OpticalDiskExpAnalyzer.DataStreaming;
using OpticalDiskExpAnalyzer.PeakAnalyzer;
using OpticalDiskExpAnalyzer.Visualization;
using OpticalDiskExpAnalyzerStandalone.Filters;

namespace OpticalDiskExpAnalyzerStandalone.Gui
{
    /// <summary>
    /// Computes the sky map of an experiment directory and draws its points, by angle (x) and time (y)
    /// </summary>
    public class SkyMapForm : Form
    {
        /// <summary>
        /// Dot diameter in pixels; the drawing area also loses one dotSize on each side as a
        /// margin.
        /// </summary>
        private const int dotSize = 10;

        private readonly AnalyzerType analyzerType;
        private readonly int filterWindowSize;
        private readonly ComboBox filterBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Bottom };
        private readonly Panel picture = new Panel { Dock = DockStyle.Fill, BackColor = Color.Black };
        private SkyMapContainer container;

        public SkyMapForm(AnalyzerType analyzerType, int filterWindowSize)
        {
            this.analyzerType = analyzerType;
            this.filterWindowSize = filterWindowSize;
            Text = "Sky map";
            Size = new Size(640, 560);

            filterBox.Items.AddRange(Enum.GetValues(typeof(SkyMapFilterType)).Cast<object>().ToArray());
            filterBox.SelectedIndex = 0;
            // Changing the filter only repaints; the points are filtered afresh on each paint.
            filterBox.SelectedIndexChanged += (sender, e) => picture.Invalidate();
            var openButton = new Button { Text = "Experiment directory...", AutoSize = true };
            openButton.Click += (sender, e) => ChooseAndComputeDirectory();
            var exportButton = new Button { Text = "Export CSV...", AutoSize = true };
            exportButton.Click += (sender, e) => ChooseAndExportCsv();

            var toolbar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            toolbar.Controls.Add(openButton);
            toolbar.Controls.Add(new Label { Text = "Filter:", AutoSize = true, Anchor = AnchorStyles.Left });
            toolbar.Controls.Add(filterBox);
            toolbar.Controls.Add(exportButton);

            picture.Paint += (sender, e) => DrawPoints(e.Graphics);
            // The renderer is given the panel's size, so a resize needs a new paint.
            picture.Resize += (sender, e) => picture.Invalidate();

            Controls.Add(picture);
            Controls.Add(toolbar);
            Controls.Add(progressBar);
        }

        private void ChooseAndComputeDirectory()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    ComputeDirectory(dialog.SelectedPath);
                }
            }
        }

        public void ComputeDirectory(string path)
        {
            var factories = Enumerable.Range(0, Environment.ProcessorCount).Select(i => new Analyzers().factoryByType(analyzerType, filterWindowSize)).ToList();
            progressBar.Value = 0;
            container = new SkyMapContainerImpl(new FileVirtualDirectoryImpl(path), new AnalyzeTaskExecutorImpl(factories), ReportProgress);
            // The changed argument is not used; any change just queues a repaint on the UI thread.
            container.SkyMapContainerChanged += changed => BeginInvoke(new MethodInvoker(picture.Invalidate));
            container.ComputePoints();
            picture.Invalidate();
        }

        private void ReportProgress(int currentIteration, int allIterations)
        {
            BeginInvoke(new MethodInvoker(() =>
            {
                progressBar.Maximum = allIterations;
                // Maximum is set first and Value is clamped to it, since a Value above Maximum
                // makes the ProgressBar throw.
                progressBar.Value = Math.Min(currentIteration, allIterations);
            }));
        }

        /// <summary>
        /// The computed points through the chosen filter
        /// </summary>
        public IList<SkyMapPoint> ShownPoints
        {
            get
            {
                // Before any directory is computed, the form shows and exports an empty list.
                var points = container == null ? new List<SkyMapPoint>() : container.GetSkyMapPoints();
                var filter = SkyMapFilters.SkyMapPointFilterByType((SkyMapFilterType) filterBox.SelectedItem);
                // A null filter from SkyMapFilters leaves the points unfiltered.
                return filter == null ? points : filter(points);
            }
        }

        private void DrawPoints(Graphics graphics)
        {
            // A 600 by 500 panel gives the renderer a 580 by 480 area.
            new SkyMapRenderer(ShownPoints, picture.Width - dotSize * 2, picture.Height - dotSize * 2, (x, y, color) =>
            {
                using (var brush = new SolidBrush(color))
                {
                    // Each dot's corner is shifted by dotSize / 2 = 5, so a point at x = 580 in a
                    // 600-wide panel is drawn from 585 to 595, inside the panel.
                    graphics.FillEllipse(brush, (float) x + dotSize / 2, (float) y + dotSize / 2, dotSize, dotSize);
                }
            }).Render();
        }

        private void ChooseAndExportCsv()
        {
            using (var dialog = new SaveFileDialog { Filter = "CSV files|*.csv", DefaultExt = "csv" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // An existing file is overwritten, and disposing the writer flushes it.
                    using (var writer = new StreamWriter(dialog.FileName))
                    {
                        ExportCsv(writer);
                    }
                }
            }
        }

        public void ExportCsv(TextWriter writer)
        {
            // A header line comes first, then one line for each shown point.
            SkyMapPoint.HeadForSerialization(writer);
            foreach (var point in ShownPoints)
            {
                point.SerializeToCSV(writer);
            }
        }
    }
}
