/*
 * Wraps a Team for the assign screen, exposing its name, its id and a list of athlete view models
 * built from its members.
 */
using System.ComponentModel;
using Dorribex.Services.Core.Model;

namespace Dorribex.Services.Views.Assign
{
    public class TeamViewModel : BaseViewModel
    {
        #region Properties
        public Team Team { get; set; }

        public string Name
        {
            get 
            { 
                // Unlike Athletes, Name and Id read Team without checking it for null.
                return Team.name; 
            }
        }

        public int Id
        {
            get 
            { 
                return Team.id; 
            }
        }

        public BindingList<AthleteViewModel> Athletes
        {
            get 
            {
                // The athlete list is built once on first read and then cached; it stays null
                // while Team is null, and later changes to Team or its members are not reflected
                // in it.
                if (_athletes == null)
                {
                    if (Team != null)
                    {
                        _athletes = new BindingList<AthleteViewModel>();
                        foreach (var member in Team.members)
                        {
                            AthleteViewModel vm = new AthleteViewModel();
                            vm.User = member;
                            _athletes.Add(vm);
                        }
                    }
                }
                return _athletes; 
            }
        }
        private BindingList<AthleteViewModel> _athletes = null;
        #endregion
    }
}
