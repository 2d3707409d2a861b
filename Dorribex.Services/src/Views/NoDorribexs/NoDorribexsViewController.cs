using System.Windows.Forms;
using Dorribex.Services.Core.Manager;

namespace Dorribex.Services.Views.NoDorribexs
{
    /// <summary>
    /// Picks the view's message from the credential manager's sign-in state
    /// Controller is part of the MVC UI design pattern
    /// </summary>
    public class NoDorribexsViewController : BaseViewController
    {
        ICredentialManager _credMgr;

        public NoDorribexsViewController(ICredentialManager credMgr)
        {
            _credMgr = credMgr;
        }

        /// <summary>
        /// The cast throws InvalidCastException if View is not a NoDorribexsView.
        /// </summary>
        NoDorribexsView MyView { get { return (NoDorribexsView)View;} }

        /// <summary>
        /// Shows the login message when no user is signed in,
        /// otherwise the connect-device message
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Sign-in state is read only here, so the message stays as set until Init runs again.
            if (!_credMgr.IsUserSignedIn())
            {
                this.MyView.onNoUserSignedIn();
                return;
            }

            this.MyView.onUserSignedIn();
        }
    }
}
