using Dorribex.Services.Core.Model;

namespace Dorribex.Services.Core.Manager
{
    /// <summary>
    /// The public members of CredentialManager: the signed-in user and its stored password.
    /// </summary>
    public interface ICredentialManager
    {
        User CurrentUser { get; }
        string GetUsername();
        string GetEmail();
        string GetPassword();
        bool IsUserSignedIn();
        void SaveCredential(User user, string password);
        void DeleteCredential();
        void SaveUserProfile(User user);
    }
}
