/*
 * Fits one cosine period across the given samples from the first Fourier coefficient and returns
 * it as a function of phase in radians.
 */
namespace OpticalDiskExpAnalyzer.Transform
{
    using System;
    using System.Collections.Generic;

    public class SimpleCosTransform
    {
        public static EvaluatedCos EvaluateCos(IList<double> values)
        {
            double re = 0;
            double im = 0;
            for (int n = 0; n < values.Count; n++)
            {
                // у нас вроде бы N точек и все.
                re += Math.Cos(Math.PI * 2 * n / values.Count) * values[n];
                im += -Math.Sin(Math.PI * 2 * n / values.Count) * values[n];
            }

            // Dividing by N / 2 turns the coefficient into an amplitude: samples 1, 0, -1, 0 give
            // re 2, im 0, amplitude 1 and phase 0.
            double cosAmp = Math.Sqrt(re * re + im * im) / (values.Count / 2d);
            double cosPhi = Math.Atan2(im, re);

            return delegate(double x)
                {
                    return cosAmp * Math.Cos(x + cosPhi);
                };
        }
    }
}
