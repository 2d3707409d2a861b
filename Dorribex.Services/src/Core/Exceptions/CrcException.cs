using System;

namespace Dorribex.Services.Core.Exceptions
{
    /// <summary>
    /// Thrown when a session's pages fail the CRC check after every retry.
    /// </summary>
    public class CrcException : Exception
    {
    }
}
