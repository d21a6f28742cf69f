namespace OpticalDiskExpAnalyzer.DataStreaming
{
    using System;
    using System.Collections.Generic;

    public delegate void SkyMapContainerChangedListener(SkyMapContainer container);

    public interface SkyMapContainer
    {
        /// <summary>
        /// Occurs when the sky map container changes
        /// </summary>
        event SkyMapContainerChangedListener SkyMapContainerChanged;

        /// <summary>
        /// List of points of the computed sky map
        /// </summary>
        IList<SkyMapPoint> GetSkyMapPoints();

        /// <summary>
        /// Called to refresh the container state to be in sync with disk
        /// </summary>
        void ComputePoints();

        /// <summary>
        /// Raised for each added point, unlike SkyMapContainerChanged, which passes the whole
        /// container.
        /// </summary>
        event Action<SkyMapPoint> SkyMapPointAddedListener;
    }
}
