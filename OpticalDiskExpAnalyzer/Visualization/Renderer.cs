/*
 * Delegate that draws one point at pane coordinates in a given colour.
 */
namespace OpticalDiskExpAnalyzer.Visualization
{
    using System.Drawing;

    public delegate void Renderer(double x, double y, Color color);
}
