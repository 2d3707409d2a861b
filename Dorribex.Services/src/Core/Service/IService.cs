using System;
using System.Collections.Generic;
using Dorribex.Services.Core.Model;
using Dorribex.Services.Core.Service.Filter;

namespace Dorribex.Services.Core.Service
{
    /// <summary>
    /// The web service. Failures come as an exception whose InnerException is the WebException;
    /// an upload aborted from its progress callback throws the raw WebException (Status
    /// RequestCanceled).
    /// </summary>
    public interface IService
    {
        User Authenticate(string username, string password);
        List<User> GetAthletes();
        List<Team> GetTeams();
        ResponseList<MetaData, Record> GetRecordByFilter(RecordFilter filter);
        void CreateRecord(Record record);
        void UploadRecord(Record record, string partFilePath, long totalFileSize, EventHandler<UploadProgressEventArgs> progress);
    }
}
