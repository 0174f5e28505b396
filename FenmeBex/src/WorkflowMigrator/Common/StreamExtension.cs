using System;
using System.IO;

namespace FenmeBex.WorkflowMigrator.Common
{
    public static class StreamExtension
    {
        /// <summary>
        /// Copies the rest of the source in pieces of bufferSize bytes, reporting the bytes copied so far
        /// after each piece, and returns their number.
        /// </summary>
        public static long CopyToPiped(this Stream source, Stream destination, Action<long> reportProgress, int bufferSize)
        {
            var buffer = new byte[bufferSize];
            long copied = 0;
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                destination.Write(buffer, 0, read);
                copied += read;
                reportProgress?.Invoke(copied);
            }

            return copied;
        }
    }
}
