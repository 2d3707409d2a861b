namespace Dorribex.Services.Core.Manager
{
    /// <summary>
    /// The user's preferences: automatic start, sync, update and store, the server, the decoded
    /// data folder and the proxy. A proxy port of -1 means none.
    /// </summary>
    public interface IPreferencesManager
    {
        bool GetAutoStart();
        void SetAutoStart(bool autoStart);
        bool IsAutoStartSet();
        bool GetAutoSync();
        void SetAutoSync(bool autoSync);
        bool IsAutoSyncSet();
        bool GetAutoUpdate();
        void SetAutoUpdate(bool autoUpdate);
        bool IsAutoUpdateSet();
        bool GetAutoStore();
        void SetAutoStore(bool autoStore);
        bool IsAutoStoreSet();
        string GetServerUrl();
        void SetServerUrl(string serverUrl);
        string GetApiVersion();
        void SetApiVersion(string apiVersion);
        string GetDecodedDataPath();
        void SetDecodedDataPath(string path);
        string GetProxyAddr();
        void SetProxyAddr(string addr);
        int GetProxyPort();
        void SetProxyPort(int port);
        string GetProxyUsername();
        void SetProxyUsername(string username);
        string GetProxyPass();
        void SetProxyPass(string pass);
    }
}
