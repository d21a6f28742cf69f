/*
 * Names the sky map's filter choices and the delegate type of a filter over a point list.
 */
using System.Collections.Generic;
using OpticalDiskExpAnalyzer.DataStreaming;

namespace OpticalDiskExpAnalyzerStandalone.Gui
{
    public delegate IList<SkyMapPoint> SkyMapPointsFilter(IList<SkyMapPoint> skyMapPoints);

    public enum SkyMapFilterType
    {
        NO_FILTER,
        AVERAGE_FILTER,
        AVERAGE_AND_SIN_FILTER
    }
}
