using BitFactory.Logging;

namespace OpticalDiskExpAnalyzer.DataStreaming
{
    public static class LoggerInstance
    {
        private static readonly Logger logger;

        static LoggerInstance()
        {
            var logger1 = new CompositeLogger();
            logger1.AddLogger("FileLogger", new FileLogger("application.log"));
            logger1.AddLogger("ConsoleLogger", new TraceLogger());
            logger = logger1;
        }

        public static Logger Logger
        {
            get { return logger; }
        }
    }
}
