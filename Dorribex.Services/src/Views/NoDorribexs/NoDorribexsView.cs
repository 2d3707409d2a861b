/*
 * Shows one of two prompts by rewriting the title and message labels; the controller's Init calls
 * onNoUserSignedIn or onUserSignedIn depending on the sign-in state, and both methods set both
 * labels, so whichever runs last decides the text.
 */
using System.Windows.Forms;

namespace Dorribex.Services.Views.NoDorribexs
{
    /// <summary>
    /// Shows a login or a connect-device message depending on the sign-in state
    /// </summary>
    public partial class NoDorribexsView : BaseView
    {
        NoDorribexsViewController _controller;

        public NoDorribexsView(NoDorribexsViewController controller)
        {
            _controller = controller;
            // Creates the labels, so both methods need construction to have finished first.
            InitializeComponent();
        }

        public void onNoUserSignedIn()
        {
            _labelTitle.Text = "Please login";
            _labelMessage.Text = "There is no user currently logged in HxServices.\nPlease login within the Account tab.";
        }
        public void onUserSignedIn()
        {
            _labelTitle.Text = "No Dorribexs connected";
            _labelMessage.Text = "Please connect an Dorribex Device to start\nsyncing your data.";
        }
    }
}
