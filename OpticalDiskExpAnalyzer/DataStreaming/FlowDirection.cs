/*
 * Two-valued direction enum: forward or backward.
 */
namespace OpticalDiskExpAnalyzer.DataStreaming
{
    public enum FlowDirection
    {
        FORWARD,
        BACKWARD
    }
}
