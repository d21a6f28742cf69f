/*
 * Keeps the analysis reports in one BindingList that can be bound directly as a data source. Adds,
 * removals and replacements all go through this class and raise list-change notifications, so
 * bound views refresh.
 */
using System.ComponentModel;

namespace OpticalDiskExpAnalyzerStandalone.DataStreaming
{
    public class SharedReports
    {
        private readonly BindingList<AnalyzeReport> sharedReports = new BindingList<AnalyzeReport>();

        public SharedReports()
        {
            sharedReports.AllowNew = false;
            sharedReports.AllowRemove = true;
            sharedReports.AllowEdit = true;
            sharedReports.RaiseListChangedEvents = true;
        }

        public void AddReport(AnalyzeReport analyzeReport)
        {
            sharedReports.Add(analyzeReport);
        }

        public void RemoveReport(AnalyzeReport analyzeReport)
        {
            sharedReports.Remove(analyzeReport);
        }

        public void ReplaceReport(AnalyzeReport oldReport, AnalyzeReport newReport)
        {
            if (oldReport == null)
            {
                AddReport(newReport);
            }
            else
            {
                int index = sharedReports.IndexOf(oldReport);
                sharedReports.Remove(oldReport);
                // Reinserting at the old index keeps the replacement in the same row. If oldReport
                // is not in the list, IndexOf gives -1 and Insert throws
                // ArgumentOutOfRangeException.
                sharedReports.Insert(index, newReport);
            }
        }

        public BindingList<AnalyzeReport> DataSource
        {
            get { return sharedReports; }
        }
    }
}
