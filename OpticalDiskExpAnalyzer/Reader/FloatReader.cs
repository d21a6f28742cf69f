/*
 * Reads a stream of 4-byte floats in chunks of up to 4096 values, setting an end flag and closing
 * the reader when input runs out. Each value's bytes are reversed before conversion, so the stream
 * holds them in the opposite byte order to the one BitConverter reads on this machine.
 */
namespace OpticalDiskExpAnalyzer.Reader
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Reads the binary format of Apogee simple streaming / recording file format.
    /// </summary>
    public class FloatReader : Reader
    {
        private const int recordSize = 4096;

        private readonly BinaryReader binaryReader;

        private bool eof;

        public FloatReader(string fileName)
            : this(File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
        }

        public FloatReader(Stream stream)
        {
            // The BinaryReader wraps the stream, and every end-of-input path closes it.
            binaryReader = new BinaryReader(new BufferedStream(stream));
        }

        public double[] ReadNextValues()
        {
            List<double> values = new List<double>();
            for (int i = 0; i < recordSize; i++)
            {
                try
                {
                    byte[] buffer = binaryReader.ReadBytes(4);

                    // Nothing left: the call returns what it has read so far, which is an empty
                    // array when the input ends exactly on a chunk boundary.
                    if (buffer.Length == 0)
                    {
                        eof = true;
                        binaryReader.Close();
                        return values.ToArray();
                    }

                    // One to three trailing bytes mean a truncated value, so the reader is closed
                    // and the call throws, discarding the values already read in this call.
                    if (buffer.Length != 4)
                    {
                        eof = true;
                        binaryReader.Close();
                        throw new Exception("Corrupted stream: Expected 4 bytes to read, Got:" + buffer.Length);
                    }

                    // Byte 0 becomes byte 3, byte 1 becomes byte 2, and so on.
                    byte[] revbuffer = new byte[4];
                    for (int j = 0; j < 4; j++)
                    {
                        revbuffer[3 - j] = buffer[j];
                    }

                    values.Add(BitConverter.ToSingle(revbuffer, 0));
                }
                catch (EndOfStreamException)
                {
                    eof = true;
                    binaryReader.Close();
                    return values.ToArray();
                }
            }

            return values.ToArray();
        }

        /// <summary>
        /// Becomes true only after a read hits the end, so a stream of exactly 4096 values needs a
        /// second call, which returns an empty array.
        /// </summary>
        public bool IsEOF()
        {
            return eof;
        }
    }
}
