/*
 * Builds one process-wide logger on first use that writes each entry both to application.log, a
 * path relative to the current directory, and to the Trace output.
 */
using BitFactory.Logging;

namespace OpticalDiskExpAnalyzer.DataStreaming
{
    public static class LoggerInstance
    {
        private static readonly Logger logger;

        static LoggerInstance()
        {
            var compositeLogger = new CompositeLogger();
            compositeLogger.AddLogger("FileLogger", new FileLogger("application.log"));
            compositeLogger.AddLogger("ConsoleLogger", new TraceLogger());
            logger = compositeLogger;
        }

        public static Logger Logger
        {
            get { return logger; }
        }
    }
}
