namespace OpticalDiskExpAnalyzer.Reader
{
    /// <summary>
    /// General interface for a reader
    /// </summary>
    public interface Reader
    {
        /// <summary>
        /// Reads next chunk of data
        /// </summary>
        /// <returns>array of data representing impulses</returns>
        double[] ReadNextValues();

        /// <summary>
        /// Checks whether the current position of reader is outside of the stream ("end of file")
        /// </summary>
        /// <returns>True if current position has been reached</returns>
        bool IsEOF();
    }
}
