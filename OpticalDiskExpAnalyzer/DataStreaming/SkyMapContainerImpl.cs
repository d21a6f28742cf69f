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

        private Queue<SkyMapPoint> waitingPoints;

        public IList<SkyMapPoint> GetSkyMapPoints()
        {
            lock (lockObject)
            {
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
            var dirNames = pathToAnalyze.Directories;

            var dirNum = 0;

            var pointCount = 0;
            var callBackedPointCount = 0;
            foreach (var lightDirectory in dirNames)
            {
                foreach (var dir1 in new[]{0, 1})
                {
                    var oneAngleDirectory = lightDirectory.GetDirectory(dir1 == 0 ? "forward" : "backward");
                    if (oneAngleDirectory == null) continue;

                    var files = oneAngleDirectory.Files;
                    var i1 = 0;
                    foreach (var file in files)
                    {
                        var analyzingTime = file.LastWriteTime;

                        if (ignoreSkyMapPoints != null && ignoreSkyMapPoints.ContainsKey(analyzingTime))
                        {
                            lock (lockObject) waitingPoints.Enqueue(ignoreSkyMapPoints[analyzingTime]);
                            i1++;
                            continue;
                        }

                        var dirIndex = dirNum;
                        var pointIndex = i1;
                        analyzeTaskExecutor.PostTask(file, analyzer =>
                                              {

                                                  SkyMapPoint skyMapPoint;
                                                  lock (lockObject)
                                                  {
                                                      skyMapPoint = new SkyMapPoint(analyzingTime, pointIndex, files.Count, dir1 == 0 ? FlowDirection.FORWARD : FlowDirection.BACKWARD, analyzer.Average, analyzer.StandardDeviation, analyzer.PointCount, dirIndex);
                                                      waitingPoints.Enqueue(skyMapPoint);
                                                      callBackedPointCount++;
                                                      reporter(callBackedPointCount, (dirNames.Count * 2 - dirNum) * files.Count + pointCount);
                                                  }
                                                  NotifyListeners(skyMapPoint);
                                              });
                        i1++;
                    }
                    dirNum++;
                    pointCount += files.Count;
                }
            }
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
