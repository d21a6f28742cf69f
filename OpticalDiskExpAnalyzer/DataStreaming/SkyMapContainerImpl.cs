/*
 * Turns a folder tree of measurement files into sky-map points, one per file. Each top-level
 * folder may hold forward and backward subfolders. A file whose last write time matches a supplied
 * point reuses that point without analysis; every other file is posted to the executor, whose
 * callback builds the point, queues it, reports progress and notifies listeners. The point queue
 * is shared with worker threads and guarded by lockObject. ComputePoints starts the work once, and
 * the ThreadsStopped handler reports 1 of 1 when every worker has exited.
 */
using System;
using System.Collections.Generic;
using OpticalDiskExpAnalyzerStandalone.DataStreaming;

namespace OpticalDiskExpAnalyzer.DataStreaming
{
    public class SkyMapContainerImpl : SkyMapContainer
    {
        private readonly VirtualDirectory pathToAnalyze;
        private readonly AnalyzeTaskExecutor analyzeTaskExecutor;
        private readonly SkyMapContainerProgressReporter reporter;

        public SkyMapContainerImpl(VirtualDirectory pathToAnalyze, AnalyzeTaskExecutor analyzeTaskExecutor, SkyMapContainerProgressReporter reporter)
            : this(pathToAnalyze, analyzeTaskExecutor, reporter, null)
        {
        }

        private readonly object lockObject = new object();
        /// <summary>
        /// Points to reuse, keyed by time; two supplied points with the same Time make Add throw in
        /// the constructor.
        /// </summary>
        private readonly Dictionary<DateTime, SkyMapPoint> ignoreSkyMapPoints;

        public SkyMapContainerImpl(VirtualDirectory pathToAnalyze, AnalyzeTaskExecutor analyzeTaskExecutor, SkyMapContainerProgressReporter reporter, IEnumerable<SkyMapPoint> ignorePoints)
        {
            this.pathToAnalyze = pathToAnalyze;
            this.analyzeTaskExecutor = analyzeTaskExecutor;
            this.reporter = reporter;
            ignoreSkyMapPoints = new Dictionary<DateTime, SkyMapPoint>();

            if (ignorePoints != null)
            {
                foreach (SkyMapPoint pt in ignorePoints)
                {
                    ignoreSkyMapPoints.Add(pt.Time, pt);
                }
            }
        }

        private SkyMapContainerChangedListener containerChangedListener;
        public event SkyMapContainerChangedListener SkyMapContainerChanged
        {
            add
            {
                containerChangedListener += value;
            }
            remove
            {
                containerChangedListener -= value;
            }
        }

        private Action<SkyMapPoint> pointAddedListener;
        public event Action<SkyMapPoint> SkyMapPointAddedListener
        {
            add
            {
                pointAddedListener += value;
            }
            remove
            {
                pointAddedListener -= value;
            }
        }

        /// <summary>
        /// Null until ComputePoints runs; once set, it marks the computation as started.
        /// </summary>
        private Queue<SkyMapPoint> waitingPoints;

        public IList<SkyMapPoint> GetSkyMapPoints()
        {
            lock (lockObject)
            {
                // Callers get a snapshot copy, so they may enumerate it while workers keep adding.
                if (waitingPoints == null)
                    return new SkyMapPoint[]{};
                else
                    return new List<SkyMapPoint>(waitingPoints);
            }
        }

        public void ComputePoints()
        {
            if (waitingPoints != null) return;

            analyzeTaskExecutor.ThreadsStopped += delegate
                                                      {
                                                          reporter(1, 1);
                                                      };
            waitingPoints = new Queue<SkyMapPoint>();
            var lightDirectories = pathToAnalyze.Directories;

            var dirNum = 0;

            var pointCount = 0;
            var callBackedPointCount = 0;
            foreach (var lightDirectory in lightDirectories)
            {
                foreach (var direction in new[]{0, 1})
                {
                    // Index 0 reads forward and 1 reads backward; a missing subfolder is skipped
                    // without advancing dirNum or pointCount.
                    var oneAngleDirectory = lightDirectory.GetDirectory(direction == 0 ? "forward" : "backward");
                    if (oneAngleDirectory == null) continue;

                    var files = oneAngleDirectory.Files;
                    var fileIndex = 0;
                    foreach (var file in files)
                    {
                        var analyzingTime = file.LastWriteTime;

                        if (ignoreSkyMapPoints != null && ignoreSkyMapPoints.ContainsKey(analyzingTime))
                        {
                            // A reused point still takes its index slot, but listeners are not
                            // notified and it is not counted in the progress reports.
                            lock (lockObject) waitingPoints.Enqueue(ignoreSkyMapPoints[analyzingTime]);
                            fileIndex++;
                            continue;
                        }

                        // Copied because dirNum and fileIndex keep changing after the task is
                        // posted, while the callback runs later on a worker thread.
                        var dirIndex = dirNum;
                        var pointIndex = fileIndex;
                        analyzeTaskExecutor.PostTask(file, result =>
                                              {

                                                  SkyMapPoint skyMapPoint;
                                                  lock (lockObject)
                                                  {
                                                      skyMapPoint = new SkyMapPoint(analyzingTime, pointIndex, files.Count, direction == 0 ? FlowDirection.FORWARD : FlowDirection.BACKWARD, result.Average, result.StandardDeviation, result.PointCount, dirIndex);
                                                      waitingPoints.Enqueue(skyMapPoint);
                                                      callBackedPointCount++;
                                                      // The total is an estimate that reads dirNum and
                                                      // pointCount as they are when the callback runs.
                                                      // With 3 top folders of 10 files per subfolder,
                                                      // mid-walk at dirNum 2 and pointCount 20 it gives
                                                      // (6-2)*10+20 = 60, and after the walk it gives
                                                      // (6-6)*10+60 = 60.
                                                      reporter(callBackedPointCount, (lightDirectories.Count * 2 - dirNum) * files.Count + pointCount);
                                                  }
                                                  NotifyListeners(skyMapPoint);
                                              });
                        fileIndex++;
                    }
                    dirNum++;
                    pointCount += files.Count;
                }
            }
            // Set only after every task is posted, so workers wait through empty moments during
            // the walk and exit once the queue drains.
            analyzeTaskExecutor.CanStopThreadsIfNoTasks = true;
        }

        private void NotifyListeners(SkyMapPoint skyMapPoint)
        {
            if (containerChangedListener != null)
                containerChangedListener(this);
            if (pointAddedListener != null)
                pointAddedListener(skyMapPoint);
        }
    }
}
