/*
 * Event arguments for an HTTP download: a raised exception, a received packet's length, progress
 * counts and the acquired total size. The progress arguments expose the base class's completed and
 * to-complete counts under download names, so validation and percentage math come from the base
 * class.
 */
using System;

namespace System.Net
{
    public sealed class HttpDownloadExceptionEventHandler : EventArgs
    {
        private Exception _ex;

        public HttpDownloadExceptionEventHandler(Exception ex)
        {
            this._ex = ex;
        }

        public Exception Exception
        {
            get { return this._ex; }
        }

        private void privSetException(Exception e)
        {
            this._ex = e;
        }
    }

    /// <summary>
    /// Arguments used for the event in which packets of data were received during an HTTP download.
    /// </summary>
    public sealed class HttpDownloadPacketReceivedEventHandler : EventArgs
    {
        private long _packet;

        public HttpDownloadPacketReceivedEventHandler(long packetLength)
        {
            this._packet = packetLength;
        }

        public long PacketLength
        {
            get { return this._packet; }
        }

        private void privSetPacketLength(long e)
        {
            this._packet = e;
        }
    }

    /// <summary>
    /// Arguments used for the event in which progress has been reported during an HTTP Download.
    /// </summary>
    public sealed class HttpDownloadProgressChangedEventArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// The base constructor throws ArgumentException if either count is negative, and null is
        /// allowed for an unknown value. With 50 of 200, the inherited PercentComplete gives 25.
        /// </summary>
        public HttpDownloadProgressChangedEventArgs(Int64? totalDownloaded, Int64? totalToDownload) : base(totalDownloaded, totalToDownload)
        {
        }


        public Int64? TotalDownloaded
        {
            get { return this.TotalCompleted; }
        }

        /// <summary>
        /// Writes through the base class's protected setter, so TotalDownloaded reflects the change
        /// without the constructor's negative-value check.
        /// </summary>
        private void privSetTotalDownloaded(Int64? e)
        {
            base.TotalCompleted = e;
        }

        public Int64? TotalToDownload
        {
            get { return this.TotalToComplete; }
        }

        private void privSetTotalToDownload(Int64? e)
        {
            base.TotalToComplete = e;
        }
    }

    public sealed class HttpDownloadSizeAcquiredEventArgs : EventArgs
    {
        Int64? _downloadSize;

        public HttpDownloadSizeAcquiredEventArgs(Int64? downloadSize)
        {
            // Null means the size is not known. Because the class is sealed, the protected setter
            // can only be reached from inside this class.
            this.DownloadSize = downloadSize;
        }

        public Int64? DownloadSize
        {
            get { return this._downloadSize; }
            protected set { this._downloadSize = value; }
        }
    }
}
