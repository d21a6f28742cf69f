/*
 * Starts one background worker per factory. Each worker takes tasks from the base class queue,
 * builds an analyzer from its own factory over the file's stream, runs it and passes the callback
 * a result backed by that analyzer, so callbacks run on worker threads. A file that fails is
 * logged and skipped. A worker exits once the queue is empty and CanStopThreadsIfNoTasks is true,
 * and the last one to exit raises ThreadsStopped.
 */
using System;
using System.Collections.Generic;
using OpticalDiskExpAnalyzer.PeakAnalyzer;

namespace OpticalDiskExpAnalyzer.DataStreaming
{
    public class AnalyzeTaskExecutorImpl : AnalyzeTaskExecutorBase
    {
        private int runningThreads;
        private AnalyzeTaskExecutorThreadsStoppedListener threadsStoppedListener;

        public AnalyzeTaskExecutorImpl(IEnumerable<ReaderAndAnalyzerFactory> factories)
        {
            foreach (var factory in factories)
            {
                // Counted before the thread starts, so that thread's decrement can never come
                // first.
                System.Threading.Interlocked.Increment(ref runningThreads);
                new System.Threading.Thread(() =>
                {
                    try
                    {
                        try
                        {
                            while (tasks.Count > 0 || !CanStopThreadsIfNoTasks)
                            {
                                if (tasks.Count == 0)
                                {
                                    lock (lockObject)
                                    {
                                        // Checked again under the lock, since another worker or
                                        // the flag setter may have acted after the unlocked check;
                                        // Wait releases the lock until PostTask or the setter
                                        // pulses.
                                        if (tasks.Count == 0 && !CanStopThreadsIfNoTasks) System.Threading.Monitor.Wait(lockObject);
                                    }
                                }

                                while (tasks.Count > 0)
                                {
                                    Task task;
                                    lock (lockObject)
                                    {
                                        // Another worker may have emptied the queue between the
                                        // unlocked Count check and taking the lock.
                                        if (tasks.Count == 0) break;
                                        task = tasks.Dequeue();
                                    }
                                    try
                                    {
                                        // A fresh analyzer per task, so no analyzer state carries
                                        // from one file to the next.
                                        var analyzer = factory.CreateAnalyzer(task.file.Stream);
                                        analyzer.ReadAndAnalyze();
                                        task.callback(new AnalyzeResultImpl(analyzer));
                                    }
                                    catch (Exception e)
                                    {
                                        // a file that can't be analyzed is logged, and its worker goes on with the other files
                                        LoggerInstance.Logger.LogError("Task executor", e);
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // An error outside a single task ends this worker, but the finally
                            // block still counts it as stopped.
                            LoggerInstance.Logger.LogError("Task executor", e);
                        }
                    }
                    finally
                    {
                        // Decrement returns the new count, so only the thread that takes it to
                        // zero raises ThreadsStopped.
                        var stillRunning = System.Threading.Interlocked.Decrement(ref runningThreads);
                        if (stillRunning == 0 && threadsStoppedListener != null) threadsStoppedListener();
                        if (runningThreads < 0) throw new Exception("Stopped threads > started threads?");
                    }
                }).Start();
            }
        }

        /// <summary>
        /// Handlers go into this class's own field, the one the workers' finally block invokes, not
        /// the base class field.
        /// </summary>
        public override event AnalyzeTaskExecutorThreadsStoppedListener ThreadsStopped
        {
            add { threadsStoppedListener += value; }
            remove { threadsStoppedListener -= value; }
        }

        public override bool IsAllThreadsStopped
        {
            get { return runningThreads == 0; }
        }

        private class AnalyzeResultImpl : AnalyzeResult
        {
            private readonly ReaderAndAnalyzer analyzer;

            public AnalyzeResultImpl(ReaderAndAnalyzer analyzer)
            {
                this.analyzer = analyzer;
            }

            public double Average
            {
                get { return analyzer.Average(); }
            }

            public double StandardDeviation
            {
                get { return analyzer.StandardDeviation(); }
            }

            public int PointCount
            {
                get { return analyzer.PointCount(); }
            }
        }
    }
}
