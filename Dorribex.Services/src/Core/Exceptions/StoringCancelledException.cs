using System;

namespace Dorribex.Services.Core.Exceptions
{
    /// <summary>
    /// Thrown when storing a device's sessions has been cancelled.
    /// </summary>
    public class StoringCancelledException : Exception
    {
    }
}
