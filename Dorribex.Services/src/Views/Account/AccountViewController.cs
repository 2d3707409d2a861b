/*
 * Keeps the account screen's model in step with the credential manager's sign-in state. Init and
 * SignIn fill the model through OnUserSignIn, and SignOut or a signed-out Init set it to null.
 * Every path then calls NotifyViewModelUpdated.
 */
using System;
using Dorribex.Services.Core;
using Dorribex.Services.Core.NotificationCenter;
using Dorribex.Services.Core.Service;
using Dorribex.Services.Core.Manager;
using Dorribex.Services.Core.Model;

namespace Dorribex.Services.Views.Account
{
    public class AccountViewController : BaseViewController
    {
        #region Private Variables

        private IService _service = null;
        private ICredentialManager _credMgr = null;

        #endregion

        #region Properties

        /// <summary>
        /// Casts the view's model, so View.Model must be an AccountViewModel or null; setting it
        /// replaces the view's model outright.
        /// </summary>
        private AccountViewModel MyModel
        {
            get
            {
                return (AccountViewModel)View.Model;
            }
            set
            {
                View.Model = value;
            }
        }

        #endregion

        public AccountViewController(IService service, ICredentialManager credentialManager)
        {
            _service = service;
            _credMgr = credentialManager;
        }

        public override void Init()
        {
            base.Init();

            // A user already signed in when the screen opens gets the same model a fresh sign-in
            // builds.
            if (_credMgr.IsUserSignedIn())
            {
                OnUserSignIn();
            }
            else
            {
                MyModel = null;
            }

            NotifyViewModelUpdated();
        }

        AccountViewModel BuildAccountViewModel(User user)
        {
            AccountViewModel viewModel = new AccountViewModel();
            viewModel.User = user;
            
            return viewModel;
        }

        public void SignIn(String username, String password)
        {
            var user = _service.Authenticate(username, password);
            // The credential is saved first because OnUserSignIn reads CurrentUser and GetPassword
            // back from the manager instead of using these locals.
            _credMgr.SaveCredential(user, password);

            OnUserSignIn();
            NotifyViewModelUpdated();                        
            
            // Posted last, so observers run after the model is set and the view is notified.
            NotificationCenter.Instance.PostNotification(NotificationNameConstants.SignIn);            
        }

        public void SignOut()
        {            
            AppContext.SignOut();
            MyModel = null;
            NotifyViewModelUpdated();
        }

        void OnUserSignIn()
        {
            User user = _credMgr.CurrentUser;
            AccountViewModel vm = BuildAccountViewModel(user);
            vm.Password = _credMgr.GetPassword();
            MyModel = vm;

        }
    }
}
