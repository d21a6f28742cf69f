/*
 * Runs the main form from an injector that creates unbound classes itself but keeps a single
 * SharedReports, so the form and anything else asking the injector get the same one.
 */
using System;
using System.Windows.Forms;
using NInjectionSugar;
using NInjectionSugar.Scopes;
using OpticalDiskExpAnalyzerStandalone.DataStreaming;
using OpticalDiskExpAnalyzerStandalone.Gui;

namespace OpticalDiskExpAnalyzerStandalone
{
    public static class Program
    {
        public static Injector CreateInjector()
        {
            return Sugar.CreateImplicitInjector(builder => builder.Bind<SharedReports>().InScope<Singleton>());
        }

        /// <summary>
        /// WinForms dialogs need a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(CreateInjector().GetInstance<MainForm>());
        }
    }
}
