using System;
using Dorribex.Services.Core.Model;

namespace Dorribex.Services.Core.Manager
{
    /// <summary>
    /// Progress of a firmware update on a device, in percent, with the text for the progress bar.
    /// </summary>
    public class UpdateEventAgrs : EventArgs
    {
        public UpdateEventAgrs(DorribexDevice device, int progress, string barDescription)
        {
            Device = device;
            Percentage = progress;
            BarDescription = barDescription;
        }

        public DorribexDevice Device { get; private set; }
        public int Percentage { get; private set; }
        public string BarDescription { get; private set; }
    }
}
