/*
 * Holds the assign screen's bindable device and team lists, both created empty in the constructor
 * so the controller can clear and fill them right away.
 */
#region Using Directives

using System.ComponentModel;

using System.Windows.Forms;


using Task = System.Threading.Tasks.Task;
using Thread = System.Threading.Thread;


#endregion

namespace Dorribex.Services.Views.Assign
{
    public class AssignViewModel : BaseViewModel
    {
        public AssignViewModel()
        {
            Devices = new BindingList<DeviceViewModel>();
            Teams = new BindingList<TeamViewModel>();
        }
       
        #region Properties
        
        public BindingList<DeviceViewModel> Devices { get; set; }

        public BindingList<TeamViewModel> Teams { get; set; }
        #endregion
    }
}
