// Stand-in for BitFactory.Logging, which no package registry serves: only the members that
// OpticalDiskExpAnalyzer's LoggerInstance and AnalyzeTaskExecutorImpl call. Each logger really writes its entries.
using System;
using System.Collections.Generic;
using System.IO;

namespace BitFactory.Logging
{
    public abstract class Logger
    {
        public void LogError(string category, object message)
        {
            WriteEntry(DateTime.Now + " ERROR [" + category + "] " + message);
        }

        protected internal abstract void WriteEntry(string entry);
    }

    public class CompositeLogger : Logger
    {
        private readonly Dictionary<string, Logger> loggers = new Dictionary<string, Logger>();

        public void AddLogger(string name, Logger logger)
        {
            loggers[name] = logger;
        }

        protected internal override void WriteEntry(string entry)
        {
            foreach (var logger in loggers.Values)
            {
                logger.WriteEntry(entry);
            }
        }
    }

    public class FileLogger : Logger
    {
        private readonly string fileName;

        public FileLogger(string fileName)
        {
            this.fileName = fileName;
        }

        protected internal override void WriteEntry(string entry)
        {
            lock (this)
            {
                File.AppendAllText(fileName, entry + Environment.NewLine);
            }
        }
    }

    public class TraceLogger : Logger
    {
        protected internal override void WriteEntry(string entry)
        {
            System.Diagnostics.Trace.WriteLine(entry);
        }
    }
}
