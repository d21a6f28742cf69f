using System;
using System.IO;
using System.Windows.Forms;
using OpticalDiskExpAnalyzer.PeakAnalyzer;
using OpticalDiskExpAnalyzerStandalone.DataStreaming;

namespace OpticalDiskExpAnalyzerStandalone.Gui
{
    /// <summary>
    /// Analyzes one data file and keeps its report in the shared reports, in the place of its previous one
    /// </summary>
    public class SinglePointAnalyzer
    {
        private readonly string filePath;
        private readonly SharedReports sharedReports;
        private readonly MainForm mainForm;
        private AnalyzeReport report;

        public SinglePointAnalyzer(string filePath, SharedReports sharedReports, MainForm mainForm)
        {
            this.filePath = filePath;
            this.sharedReports = sharedReports;
            this.mainForm = mainForm;
        }

        public void AnalyzePoint(AnalyzerType analyzerType, int filterWindowSize)
        {
            try
            {
                // The file is read again until its length and write time are the same before and
                // after a read. A read error is dropped only when the file changed meanwhile;
                // otherwise it goes to ShowError.
                ReaderAndAnalyzer readerAndAnalyzer = null;
                string writtenState;
                do
                {
                    // a file that is written while it is read is read again
                    writtenState = WrittenState();
                    try
                    {
                        readerAndAnalyzer = new Analyzers().factoryByType(analyzerType, filterWindowSize).CreateAnalyzer(filePath);
                        readerAndAnalyzer.ReadAndAnalyze();
                    }
                    catch (Exception) when (writtenState != WrittenState())
                    {
                    }
                }
                while (writtenState != WrittenState());
                // A first analysis starts with sample rate 0; later ones keep the rate of the
                // report they replace.
                var sampleRate = report == null ? 0 : report.SampleRate;
                var newReport = new AnalyzeReport(readerAndAnalyzer, filePath, analyzerType, filterWindowSize, sampleRate, this);
                mainForm.Invoke(new MethodInvoker(() =>
                {
                    // a row that the user deleted stays deleted
                    if (report == null || sharedReports.DataSource.Contains(report))
                    {
                        sharedReports.ReplaceReport(report, newReport);
                        report = newReport;
                    }
                }));
                // The new report's watcher started at construction, so a write before that is seen
                // only here.
                if (writtenState != WrittenState())
                {
                    // written again before the new report watched the file: setting it makes the report ask for its re-analysis
                    newReport.SampleRate = sampleRate;
                }
            }
            catch (Exception e)
            {
                mainForm.ShowError(filePath, e);
            }
        }

        /// <summary>
        /// For example "4096@" followed by the write time ticks. FileInfo.Length throws when the
        /// file is missing.
        /// </summary>
        private string WrittenState()
        {
            var file = new FileInfo(filePath);
            return file.Length + "@" + file.LastWriteTimeUtc.Ticks;
        }
    }
}
