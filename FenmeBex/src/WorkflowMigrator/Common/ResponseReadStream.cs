/*
 * Wraps a response body so callers read it like any stream, while disposing it can also end the
 * web response. Reads pass straight through to the inner stream. Length, position, seeking and
 * writing throw NotSupportedException, so callers read forward until Read returns zero.
 */
using System;
using System.IO;
using System.Net;

namespace FenmeBex.WorkflowMigrator.Common
{
    /// <summary>
    /// Read-only stream over a response body that closes the response when it is disposed.
    /// </summary>
    public class ResponseReadStream : Stream
    {
        private readonly Stream stream;
        private readonly WebResponse response;
        private readonly bool closeResponse;

        /// <param name="closeResponse">True to close the response together with this stream.</param>
        public ResponseReadStream(Stream stream, WebResponse response, bool closeResponse)
        {
            // A null body stream is refused at once. The response may be null, and then disposal
            // closes only the body.
            this.stream = stream ?? throw new ArgumentNullException(nameof(stream));
            this.response = response;
            this.closeResponse = closeResponse;
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return stream.Read(buffer, offset, count);
        }

        /// <summary>
        /// Nothing is written or buffered here, so there is nothing to flush.
        /// </summary>
        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                stream.Dispose();
                // The body is disposed before the response is closed, and both only when
                // disposing; a finalizer pass leaves them alone.
                if (closeResponse)
                {
                    response?.Close();
                }
            }

            base.Dispose(disposing);
        }
    }
}
