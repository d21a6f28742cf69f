// Stand-in for the old Math.NET Iridium linear algebra API (no registry serves it): only the members that
// OpticalDiskExpAnalyzer's SquareMinPeakDetector calls. The work is handed on to MathNet.Numerics 5.0.0.
using System.Linq;

namespace MathNet.Numerics.LinearAlgebra
{
    public class Matrix
    {
        private readonly Matrix<double> matrix;

        private Matrix(Matrix<double> matrix)
        {
            this.matrix = matrix;
        }

        public static Matrix Create(double[,] values)
        {
            return new Matrix(Matrix<double>.Build.DenseOfArray(values));
        }

        /// <summary>
        /// Solves this * X = rightHandSide in the least-squares sense through a QR decomposition
        /// </summary>
        public Matrix SolveRobust(Matrix rightHandSide)
        {
            return new Matrix(matrix.QR().Solve(rightHandSide.matrix));
        }

        public Vector GetColumnVector(int column)
        {
            return new Vector(matrix.Column(column).ToArray());
        }
    }

    public class Vector
    {
        private readonly double[] values;

        public Vector(double[] values)
        {
            this.values = values;
        }

        public double this[int index]
        {
            get { return values[index]; }
        }

        public Matrix ToColumnMatrix()
        {
            var column = new double[values.Length, 1];
            for (var i = 0; i < values.Length; i++)
            {
                column[i, 0] = values[i];
            }
            return Matrix.Create(column);
        }
    }
}
