using System.Collections.Generic;
using Dorribex.Services.Core.Model;

namespace Dorribex.Services.Core.EF
{
    /// <summary>
    /// Local store of sessions and their data files. Sessions are identified by device serial and
    /// start timestamp, never by id.
    /// </summary>
    public interface ISessionRepository
    {
        List<Session> GetAllSessions();
        bool DoesSessionExist(Session session);
        void AddSession(Session session);
        void UpdateSession(Session session);
        void RemoveSession(Session session);
        string GetSessionDataFilePath(Session session);
        string GetOLDSessionDataFilePath(Session session);
        void DeleteDataForSession(Session session);
    }
}
