/*
 * Holds the queue of analysis tasks that worker threads in a subclass drain, with one lock object
 * guarding both the queue and the stop flag. PostTask enqueues under the lock and wakes one
 * waiting worker. Setting CanStopThreadsIfNoTasks wakes every waiter so idle workers can check
 * again whether to exit. Subclasses report thread state through IsAllThreadsStopped and may
 * replace the ThreadsStopped event.
 */
using System.Collections.Generic;
using OpticalDiskExpAnalyzerStandalone.DataStreaming;

namespace OpticalDiskExpAnalyzer.DataStreaming
{
    public abstract class AnalyzeTaskExecutorBase : AnalyzeTaskExecutor
    {
        public abstract bool IsAllThreadsStopped { get; }

        private AnalyzeTaskExecutorThreadsStoppedListener threadsStoppedListener;

        public virtual event AnalyzeTaskExecutorThreadsStoppedListener ThreadsStopped
        {
            add
            {
                threadsStoppedListener += value;
            }
            remove
            {
                threadsStoppedListener -= value;
            }
        }

        private bool canStopThreadsIfNoTasks;

        public bool CanStopThreadsIfNoTasks
        {
            get { return canStopThreadsIfNoTasks; }
            set
            {
                lock (lockObject)
                {
                    canStopThreadsIfNoTasks = value;
                    // PulseAll rather than Pulse, because every idle worker must wake to see the
                    // new flag; those left waiting would otherwise stay blocked once the queue
                    // stays empty.
                    System.Threading.Monitor.PulseAll(lockObject);
                }
            }
        }

        public void PostTask(VirtualFile file, AnalyzeCallback callback)
        {
            PostTask(new Task(file, callback));
        }

        protected void PostTask(Task task)
        {
            lock (lockObject)
            {
                tasks.Enqueue(task);
                // One task needs one worker, so a single waiter is woken.
                System.Threading.Monitor.Pulse(lockObject);
            }
        }

        /// <summary>
        /// Shared with subclass worker threads, which enqueue and dequeue under lockObject.
        /// </summary>
        protected readonly Queue<Task> tasks = new Queue<Task>();
        protected readonly object lockObject = new object();

        protected class Task
        {
            public readonly VirtualFile file;
            public readonly AnalyzeCallback callback;

            public Task(VirtualFile file, AnalyzeCallback callback)
            {
                this.file = file;
                this.callback = callback;
            }
        }
    }
}
