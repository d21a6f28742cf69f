/*
 * Delegate for a function taking one double and returning a double.
 */
namespace OpticalDiskExpAnalyzer.Transform
{
    public delegate double EvaluatedCos(double x);
}
