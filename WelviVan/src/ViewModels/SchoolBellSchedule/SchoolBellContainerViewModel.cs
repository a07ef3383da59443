/*
 * Loads the app-wide building data for the bell schedule tab and exposes a bindable flag saying
 * whether it is available. There are two entry points: the command for bindings, and GetData for
 * callers that need to await the load. Both fetch only while App.BuildingData is null, so data
 * fetched by any tab is reused, and both then set the flag from the shared value.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace WelviVan.ViewModels.SchoolBellSchedule
{
    /// <summary>
    /// Container for the bell schedule tab; loads the shared building data the schedule pages read.
    /// </summary>
    public class SchoolBellContainerViewModel : BaseViewModel
    {
        bool _isBuildingDataLoaded;
        public bool IsBuildingDataLoaded
        {
            get { return _isBuildingDataLoaded; }
            set
            {
                _isBuildingDataLoaded = value;
                OnPropertyChanged(nameof(IsBuildingDataLoaded));
            }
        }


        public SchoolBellContainerViewModel():base()
        {

        }

        Command _loadSchoolMapInformationCommand;
        public ICommand LoadSchoolMapInformationCommand =>
            _loadSchoolMapInformationCommand ?? (_loadSchoolMapInformationCommand = new Command(async () =>
            {
               if(App.BuildingData == null)
                {
                    App.BuildingData = await BuildingCommon.GetBuildingData();
                }

                IsBuildingDataLoaded = App.BuildingData != null;

            }));

        public async Task GetData()
        {
            // Unlike in the command, a failed fetch here is caught and dropped, leaving the flag
            // at its earlier value.
            try
            {
                if (App.BuildingData == null)
                {
                    App.BuildingData = await BuildingCommon.GetBuildingData();
                }

                IsBuildingDataLoaded = App.BuildingData != null;
            }
            catch (Exception ex) { }
        }
    }
}
