/*
 * Drives the main window as Program builds it, using generated wave files in a fresh temporary
 * directory. The form is shown, so it has a window handle, and the test thread is its UI thread.
 * WaitUntil and PumpForASecond run its message loop so that work queued with BeginInvoke, such as
 * errors and re-analyses, takes effect. The tests cover two files in two rows, editing a row,
 * overwriting a file on disk, deleting a row, and files that cannot be analyzed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using OpticalDiskExpAnalyzer.PeakAnalyzer;
using OpticalDiskExpAnalyzerStandalone;
using OpticalDiskExpAnalyzerStandalone.DataStreaming;
using OpticalDiskExpAnalyzerStandalone.Gui;
using Xunit;

namespace OpticalDiskExpAnalyzer.Tests
{
    /// <summary>
    /// The main window as the program starts it, analyzing generated data files into the shared reports
    /// </summary>
    public class ReportsTests : IDisposable
    {
        private readonly MainForm mainForm;
        private readonly SharedReports sharedReports;
        private readonly string directory = DataFiles.NewDirectory();

        public ReportsTests()
        {
            // The injector keeps one SharedReports, so this is the same object the form's grid
            // shows.
            var injector = Program.CreateInjector();
            mainForm = injector.GetInstance<MainForm>();
            sharedReports = injector.GetInstance<SharedReports>();
            mainForm.Show();
        }

        public void Dispose()
        {
            mainForm.Dispose();
        }

        private string Write(string name, double secondHarmonic)
        {
            return DataFiles.Write(Path.Combine(directory, name), 40, secondHarmonic);
        }

        /// <summary>
        /// Writes new data over a file from another process, as the experiment does
        /// </summary>
        private void Overwrite(string name, double secondHarmonic)
        {
            var data = Write("new_" + name, secondHarmonic);
            // WaitForExit makes sure the whole new content is on disk before the test goes on; cp
            // must be on the path.
            Process.Start("cp", data + " " + Path.Combine(directory, name)).WaitForExit();
        }

        private AnalyzeReport Row(int index)
        {
            return sharedReports.DataSource[index];
        }

        /// <summary>
        /// Edits the first row as the grid does, and waits for its re-analysis to take its place
        /// </summary>
        private void EditFirstRow(Action<AnalyzeReport> edit)
        {
            var edited = Row(0);
            edit(edited);
            // This compares references, so the wait ends when a new report object takes index 0.
            WaitUntil(() => Row(0) != edited);
        }

        private static void WaitUntil(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static void PumpForASecond()
        {
            // Gives late re-analyses a second to land before the assertions that follow.
            var end = DateTime.Now.AddSeconds(1);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private string Error
        {
            // The first status strip item is the error label; its text is empty until an error is
            // shown.
            get { return mainForm.Controls.OfType<StatusStrip>().Single().Items[0].Text; }
        }

        [Fact]
        public void AnalyzesTwoFilesIntoTwoRowsOfTheGrid()
        {
            mainForm.AnalyzerType = AnalyzerType.SIMPLE_PEAK_DETECTOR;
            // AnalyzeFile finishes before returning and reads the analyzer type at that moment, so
            // each row keeps its own type.
            mainForm.AnalyzeFile(Write("test_0.txt", 0.5));
            mainForm.AnalyzerType = AnalyzerType.SQUARE_MIN_PEAK_DETECTOR;
            mainForm.AnalyzeFile(Write("test_1.txt", 1));

            Assert.Equal(2, mainForm.Controls.OfType<DataGridView>().Single().Rows.Count);
            Assert.Equal(new[] { "test_0.txt", "test_1.txt" }, sharedReports.DataSource.Select(report => report.FileName));
            Assert.Equal(AnalyzerType.SQUARE_MIN_PEAK_DETECTOR, Row(1).AnalyzerType);
            Assert.Equal(DataFiles.ExpectedValue(0.5), Row(0).Average, 2);
            Assert.Equal(DataFiles.ExpectedValue(1), Row(1).Average, 2);
            Assert.Equal(38, Row(1).PointCount);
            Assert.Equal(Row(1).StandardDeviation / Math.Sqrt(38), Row(1).AbsoluteError, 12);
        }

        [Fact]
        public void AnEditedRowIsReanalyzedInItsPlaceKeepingItsSampleRate()
        {
            mainForm.AnalyzeFile(Write("test_0.txt", 0.5));
            mainForm.AnalyzeFile(Write("test_1.txt", 1));
            var analyzed = Row(0);

            // Each edit makes the report ask for its re-analysis, and the SampleRate set here is
            // carried into the report that replaces it.
            EditFirstRow(row => row.SampleRate = 1000);
            EditFirstRow(row => row.AnalyzerType = AnalyzerType.SQUARE_MIN_PEAK_DETECTOR);

            Assert.Equal(new[] { "test_0.txt", "test_1.txt" }, sharedReports.DataSource.Select(report => report.FileName));
            Assert.Equal(AnalyzerType.SQUARE_MIN_PEAK_DETECTOR, Row(0).AnalyzerType);
            Assert.Equal(1000, Row(0).SampleRate);
            Assert.NotEqual(analyzed.StandardDeviation, Row(0).StandardDeviation);
        }

        [Fact]
        public void AFileWrittenOnDiskIsReanalyzedWithTheSettingsOfItsRow()
        {
            mainForm.AnalyzeFile(Write("test_0.txt", 0.5));
            EditFirstRow(row => row.FilterWindowSize = 7);
            EditFirstRow(row => row.AnalyzerType = AnalyzerType.SQUARE_MIN_PEAK_DETECTOR);
            var reanalyzed = new List<AnalyzeReport>();
            sharedReports.DataSource.ListChanged += (sender, e) =>
            {
                // Records each report added from here on, that is, each re-analysis after the
                // overwrite.
                if (e.ListChangedType == ListChangedType.ItemAdded) reanalyzed.Add(Row(e.NewIndex));
            };

            Overwrite("test_0.txt", 1);

            // Waits until the average matches the new h = 1 data to within 0.01.
            WaitUntil(() => Math.Abs(Row(0).Average - DataFiles.ExpectedValue(1)) < 0.01);
            PumpForASecond();
            // Every re-analysis kept the row's edited settings rather than the toolbar's.
            Assert.All(reanalyzed, report => Assert.Equal(AnalyzerType.SQUARE_MIN_PEAK_DETECTOR, report.AnalyzerType));
            Assert.All(reanalyzed, report => Assert.Equal(7, report.FilterWindowSize));
        }

        [Fact]
        public void ADeletedRowLeavesTheReportsAndStaysDeleted()
        {
            mainForm.AnalyzeFile(Write("test_0.txt", 0.5));

            var grid = mainForm.Controls.OfType<DataGridView>().Single();
            grid.Rows[0].Selected = true;
            // Calls DataGridView's private delete-key handler by reflection, deleting the selected
            // row as the Delete key would.
            typeof(DataGridView).GetMethod("ProcessDeleteKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { Keys.Delete });
            Assert.Empty(sharedReports.DataSource);

            Overwrite("test_0.txt", 1);
            PumpForASecond();
            // After the file changes on disk, no row comes back and no error is shown.
            Assert.Empty(sharedReports.DataSource);
            Assert.Equal("", Error);
        }

        [Fact]
        public void ShowsTheErrorsOfAFileThatCannotBeAnalyzedAndGoesOn()
        {
            // 402 bytes are 100 float32 samples plus 2 more bytes, which is not a whole number of
            // samples.
            mainForm.AnalyzeFile(DataFiles.WriteBytes(Path.Combine(directory, "test_2.txt"), new byte[4 * 100 + 2]));
            WaitUntil(() => Error.StartsWith("test_2.txt: Corrupted stream"));
            Assert.Empty(sharedReports.DataSource);

            mainForm.AnalyzeFile(Write("test_0.txt", 0.5));
            File.Delete(Path.Combine(directory, "test_0.txt"));
            Row(0).FilterWindowSize = 7;
            // Editing a row whose file was deleted starts a re-analysis that fails, and its error
            // reaches the status bar.
            WaitUntil(() => Error.StartsWith("test_0.txt: Could not find file"));

            mainForm.AnalyzeFile(Write("test_1.txt", 1));
            // A failed analysis leaves the existing rows as they were, and later analyses still
            // add theirs.
            Assert.Equal(2, sharedReports.DataSource.Count);
        }
    }
}
