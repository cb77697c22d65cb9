/*
 * Carries one download and upload speed reading to event handlers; the speeds are settable, and
 * the event args constructible, only inside this assembly.
 */
using System;

namespace FenreLin.Net
{
    public class BandwidthSpeed
    {
        public int DownloadSpeed { get; internal set; }
        public int UploadSpeed { get; internal set; }
    }

    public class BandwidthSpeedEventArgs : EventArgs
    {
        private BandwidthSpeed _bandwidthSpeed;

        internal BandwidthSpeedEventArgs(BandwidthSpeed bandwidthSpeed)
        {
            _bandwidthSpeed = bandwidthSpeed;
        }

        public BandwidthSpeed BandwidthSpeed
        {
            get{return _bandwidthSpeed; }
        }
    }
}
