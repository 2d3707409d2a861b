/*
 * Holds one page of raw bytes, tagged with a session Guid and its page number.
 */
using System;

namespace Dorribex.Services.Core.Model
{
    public class Page
    {
        public Guid SessionId { get; set; }
        public int PageNumber { get; set; }
        public byte[] Data { get; set; }
    }
}
