using System;
using System.IO;
using Dorribex.Services.Core.Model;

namespace Dorribex.Services.Core
{
    /// <summary>
    /// Writes the pages of one session, as given, to serial_start.dat in the decoded-data folder.
    /// The file is created (or truncated) on the first Decode, so constructing a Decoder needs
    /// neither the folder nor a licence; SessionPageStorer calls Decode only when the licence
    /// allows it.
    /// </summary>
    public class Decoder : IDisposable
    {
        private readonly Session _session;
        private readonly string _decodedDir;
        private FileStream _output;

        public Decoder(Session session, string decodedDir)
        {
            _session = session;
            _decodedDir = decodedDir;
        }

        public void Decode(byte[] page)
        {
            if (_output == null)
            {
                Directory.CreateDirectory(_decodedDir);
                _output = new FileStream(Path.Combine(_decodedDir, string.Format("{0}_{1}.dat", _session.deviceSerial, _session.start)), FileMode.Create, FileAccess.Write);
            }
            _output.Write(page, 0, page.Length);
        }

        public void Dispose()
        {
            if (_output != null)
            {
                _output.Dispose();
                _output = null;
            }
        }
    }
}
