/*
 * Builds the main window: a toolbar for choosing an analyzer type and a filter half-window, a grid
 * bound to the shared reports, and a status bar for errors. Analyzing a file creates a
 * SinglePointAnalyzer with the toolbar's current settings, and that analyzer puts its report into
 * the shared reports and so into the grid. The sky map button opens a SkyMapForm with the same
 * settings. Errors from any analysis reach the status bar through ShowError.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OpticalDiskExpAnalyzer.PeakAnalyzer;
using OpticalDiskExpAnalyzerStandalone.DataStreaming;

namespace OpticalDiskExpAnalyzerStandalone.Gui
{
    public class MainForm : Form
    {
        private readonly SharedReports sharedReports;
        private readonly ComboBox analyzerTypeBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
        private readonly NumericUpDown filterWindowSizeBox = new NumericUpDown { Minimum = 1, Maximum = 1000, Value = 5, Width = 60 };
        private readonly ToolStripStatusLabel errorLabel = new ToolStripStatusLabel { ForeColor = Color.Red };

        public MainForm(SharedReports sharedReports)
        {
            this.sharedReports = sharedReports;
            Text = "Optical Disk Experiment Analyzer";
            Size = new Size(960, 480);

            // Every AnalyzerType value is listed in declaration order and the first is selected,
            // so the AnalyzerType getter has a value to cast from the start.
            analyzerTypeBox.Items.AddRange(Enum.GetValues(typeof(AnalyzerType)).Cast<object>().ToArray());
            analyzerTypeBox.SelectedIndex = 0;
            var analyzeButton = new Button { Text = "Analyze file...", AutoSize = true };
            analyzeButton.Click += (sender, e) => ChooseAndAnalyzeFile();
            var skyMapButton = new Button { Text = "Sky map...", AutoSize = true };
            // The sky map gets a copy of the settings at the moment of the click; later changes in
            // this toolbar do not reach an open sky map.
            skyMapButton.Click += (sender, e) => new SkyMapForm(AnalyzerType, FilterWindowSize).Show(this);

            var toolbar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            toolbar.Controls.Add(new Label { Text = "Analyzer:", AutoSize = true, Anchor = AnchorStyles.Left });
            toolbar.Controls.Add(analyzerTypeBox);
            toolbar.Controls.Add(new Label { Text = "Filter half-window:", AutoSize = true, Anchor = AnchorStyles.Left });
            toolbar.Controls.Add(filterWindowSizeBox);
            toolbar.Controls.Add(analyzeButton);
            toolbar.Controls.Add(skyMapButton);

            var grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                DataSource = sharedReports.DataSource,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = true,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            var statusBar = new StatusStrip();
            statusBar.Items.Add(errorLabel);

            // The filling grid is added first, so the toolbar and status strip added after it take
            // their edges and the grid gets only the rest.
            Controls.Add(grid);
            Controls.Add(toolbar);
            Controls.Add(statusBar);
        }

        public AnalyzerType AnalyzerType
        {
            get { return (AnalyzerType) analyzerTypeBox.SelectedItem; }
            set { analyzerTypeBox.SelectedItem = value; }
        }

        public int FilterWindowSize
        {
            get { return (int) filterWindowSizeBox.Value; }
        }

        private void ChooseAndAnalyzeFile()
        {
            using (var dialog = new OpenFileDialog { Filter = "Data files (test_*.txt)|test_*.txt|All files|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    AnalyzeFile(dialog.FileName);
                }
            }
        }

        public void AnalyzeFile(string filePath)
        {
            // AnalyzePoint runs on the calling thread, and on the UI thread its Invoke runs at
            // once, so the row is already in the grid when this returns; failures go to ShowError
            // rather than to the caller.
            new SinglePointAnalyzer(filePath, sharedReports, this).AnalyzePoint(AnalyzerType, FilterWindowSize);
        }

        /// <summary>
        /// Shows the error of a failed analysis in the status bar, from any thread
        /// </summary>
        public void ShowError(string filePath, Exception error)
        {
            // Only the file name is shown, and each error replaces the one before it.
            BeginInvoke(new MethodInvoker(() => errorLabel.Text = Path.GetFileName(filePath) + ": " + error.Message));
        }
    }
}
