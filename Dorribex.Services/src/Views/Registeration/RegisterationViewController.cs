/*
 * Controller for the registration view; Init prepares the view by calling its InitView.
 */
using Dorribex.Services.Core.Manager;

namespace Dorribex.Services.Views.Registeration
{
    public class RegisterationViewController : BaseViewController
    {
        public RegisterationViewController()
        {
        }

        /// <summary>
        /// The cast throws InvalidCastException unless View is a RegisterationView.
        /// </summary>
        public override void Init()
        {
            ((RegisterationView)View).InitView();
        }

        public void Register(string serial)
        {
        }
    }
}
