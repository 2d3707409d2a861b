using System;

namespace Dorribex.Services.Core.Service
{
    /// <summary>
    /// Raised with the HttpWebRequest as sender after each chunk of an upload, so the handler can
    /// abort it.
    /// </summary>
    public class UploadProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Bytes written since the previous report.
        /// </summary>
        public long BytesWritten { get; set; }
    }
}
