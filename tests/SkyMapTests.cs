/*
 * Tests the sky map window and its helpers. Experiment directories, with runs split into forward
 * and backward subfolders, are written with known values and timestamps, computed through the form
 * and checked point by point. The CSV export, the dot renderer and the point filters are checked
 * with small hand-made inputs. Each test gets a new form, shown in the constructor and disposed
 * after, and a new directory. Compute must run after the files are written, since it pumps window
 * messages until the progress bar is full and then reads the shown points.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using OpticalDiskExpAnalyzer.DataStreaming;
using OpticalDiskExpAnalyzer.PeakAnalyzer;
using OpticalDiskExpAnalyzer.Visualization;
using OpticalDiskExpAnalyzerStandalone.Filters;
using OpticalDiskExpAnalyzerStandalone.Gui;
using Xunit;
using FlowDirection = OpticalDiskExpAnalyzer.DataStreaming.FlowDirection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OpticalDiskExpAnalyzer.Tests
{
    /// <summary>
    /// The sky map window computing generated experiment directories: light runs of forward/ and backward/ data files
    /// </summary>
    public class SkyMapTests : IDisposable
    {
        /// <summary>
        /// Base time for file stamps: file number n is stamped n minutes after it, so a point's
        /// time gives back its run, direction and index.
        /// </summary>
        private static readonly DateTime start = new DateTime(2026, 1, 1);
        private readonly SkyMapForm skyMapForm = new SkyMapForm(AnalyzerType.SIMPLE_PEAK_DETECTOR, 5);
        private readonly string directory = DataFiles.NewDirectory();

        public SkyMapTests()
        {
            skyMapForm.Show();
        }

        public void Dispose()
        {
            skyMapForm.Dispose();
        }

        private static int FileNumber(int run, int direction, int index)
        {
            // Numbers files 0 to 5 within a run, forward before backward; e.g. run 1, backward,
            // index 2 gives 6 + 3 + 2 = 11.
            return run * 6 + direction * 3 + index;
        }

        private static double SecondHarmonic(int fileNumber)
        {
            // Gives each file its own amplitude, e.g. file 11 gets 0.5 + 0.55 = 1.05, so a point's
            // value can be matched to its file.
            return 0.5 + 0.05 * fileNumber;
        }

        /// <summary>
        /// Light runs of 3 files in each direction, written a minute apart
        /// </summary>
        private void WriteExperiment(int runs)
        {
            for (var run = 0; run < runs; run++)
            {
                for (var direction = 0; direction < 2; direction++)
                {
                    for (var index = 0; index < 3; index++)
                    {
                        var path = Path.Combine(directory, "run" + run, direction == 0 ? "forward" : "backward", "test_" + index + ".txt");
                        var number = FileNumber(run, direction, index);
                        // Stamping the write time after writing puts the files in time order by
                        // file number, across runs and directions.
                        File.SetLastWriteTime(DataFiles.Write(path, 20, SecondHarmonic(number)), start.AddMinutes(number));
                    }
                }
            }
        }

        private IList<SkyMapPoint> Compute()
        {
            var progressBar = skyMapForm.Controls.OfType<ProgressBar>().Single();
            skyMapForm.ComputeDirectory(directory);
            var end = DateTime.Now.AddSeconds(30);
            // A bar still at zero counts as unfinished even when its maximum is zero, so the loop
            // exits only after progress has been reported and completed. DoEvents lets the form
            // process its updates on this thread, and 30 seconds without completion fail the test.
            while (progressBar.Value == 0 || progressBar.Value != progressBar.Maximum)
            {
                Assert.True(DateTime.Now < end, "the progress did not reach its end");
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return skyMapForm.ShownPoints;
        }

        [Fact]
        public void MakesOnePointPerFileWithItsAngleInNameOrder()
        {
            WriteExperiment(2);

            var points = Compute();

            Assert.Equal(12, points.Count);
            Assert.All(points, point =>
            {
                // Recovers the file number from the minute offset; e.g. number 10 gives direction
                // 4 / 3 = 1 and index 1, so angle 360 - 180 = 180 and DirIndex 1 * 2 + 1 = 3.
                var number = (int) (point.Time - start).TotalMinutes;
                var direction = number % 6 / 3;
                var index = number % 3;
                // Forward angles rise 0, 180, 360 with the file index, and backward angles fall
                // 360, 180, 0.
                Assert.Equal(direction == 0 ? 180 * index : 360 - 180 * index, point.PlaneAngle, 9);
                Assert.Equal(number / 6 * 2 + direction, point.DirIndex);
                Assert.Equal(DataFiles.ExpectedValue(SecondHarmonic(number)), point.Value, 2);
            });
        }

        [Fact]
        public void ADirectoryWithoutDataFilesEndsWithNoPoints()
        {
            // An empty forward folder yields no points, yet progress must still reach its end for
            // Compute to return.
            Directory.CreateDirectory(Path.Combine(directory, "run0", "forward"));

            Assert.Empty(Compute());
        }

        [Fact]
        public void ACorruptedFileIsLoggedAndTheOtherPointsArrive()
        {
            WriteExperiment(1);
            // 402 zero bytes replace the second forward file, leaving five readable files.
            DataFiles.WriteBytes(Path.Combine(directory, "run0", "forward", "test_1.txt"), new byte[4 * 100 + 2]);
            // Deleting the log first makes the checked message come from this computation.
            File.Delete("application.log");

            Assert.Equal(5, Compute().Count);
            Assert.Contains("Corrupted stream", File.ReadAllText("application.log"));
        }

        [Fact]
        public void ExportsTheHeaderAndALinePerPointShown()
        {
            WriteExperiment(1);
            Compute();
            // Selects the average filter through the only combo box in the form's flow panel
            // before exporting.
            skyMapForm.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<ComboBox>().Single().SelectedItem = SkyMapFilterType.AVERAGE_FILTER;
            var csv = new StringWriter();

            skyMapForm.ExportCsv(csv);

            var lines = csv.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("Time;Angle;Value;Standard deviation;Num of catched patterns;Absolute error", lines[0]);
            Assert.Equal(skyMapForm.ShownPoints.Select(point => point.Value.ToString()), lines.Skip(1).Select(line => line.Split(';')[2]));
            // With one run, each direction's three values have their average subtracted, so all
            // exported values sum to zero.
            Assert.Equal(0, lines.Skip(1).Sum(line => double.Parse(line.Split(';')[2])), 9);
        }

        [Fact]
        public void TheRendererPlacesADotPerPointByAngleAndTimeColouredByValue()
        {
            var points = new[] { 0, 1, 2 }.Select(n => new SkyMapPoint(start.AddMinutes(n * 2), n, 3, FlowDirection.FORWARD, n, 0, 10, 0)).ToList();
            var dots = new List<string>();

            new SkyMapRenderer(points, 100, 50, (x, y, color) => dots.Add(x + "," + y + "," + color.R + "," + color.G + "," + color.B)).Render();

            // The first, middle and last points land on the corners and centre of the 100 by 50
            // area, with colours going from (255,0,0) through (0,255,127) to (255,0,255) as the
            // value rises 0, 1, 2.
            Assert.Equal(new[] { "0,0,255,0,0", "50,25,0,255,127", "100,50,255,0,255" }, dots);
        }

        [Fact]
        public void FiltersSubtractTheAverageOfEachDirectoryAndTheCosineOfTheFirst()
        {
            // the first light run's forward values are cos(2 pi n / 4): the cosine they give is cos(angle)
            var points = new[] { 1.0, 0, -1, 0 }.Select((value, n) => new SkyMapPoint(start.AddMinutes(n), n, 4, FlowDirection.FORWARD, value, 0, 10, 0))
                .Concat(new[] { 5.0, 7 }.Select((value, n) => new SkyMapPoint(start.AddMinutes(4 + n), n, 2, FlowDirection.BACKWARD, value, 0, 10, 1)))
                .Reverse().ToList();

            // No filter is represented by null rather than a pass-through function.
            Assert.Null(SkyMapFilters.SkyMapPointFilterByType(SkyMapFilterType.NO_FILTER));
            // Forward values average 0 and stay; backward values 5 and 7 average 6 and become -1
            // and 1. The output is in time order although the input list was reversed.
            Assert.Equal(new[] { 1.0, 0, -1, 0, -1, 1 }, SkyMapFilters.SkyMapPointFilterByType(SkyMapFilterType.AVERAGE_FILTER)(points).Select(point => point.Value));
            // angles 0, 120, 240, 360 forward; 360, 0 backward
            var filtered = SkyMapFilters.SkyMapPointFilterByType(SkyMapFilterType.AVERAGE_AND_SIN_FILTER)(points).Select(point => point.Value).ToList();
            // Each result is the averaged value minus the cosine of its angle: forward 1 - 1 = 0,
            // 0 + 0.5 = 0.5, -1 + 0.5 = -0.5 and 0 - 1 = -1; backward -1 - 1 = -2 and 1 - 1 = 0.
            Assert.All(new[] { 0, 0.5, -0.5, -1, -2, 0 }.Zip(filtered, Tuple.Create), pair => Assert.Equal(pair.Item1, pair.Item2, 9));
        }
    }
}
