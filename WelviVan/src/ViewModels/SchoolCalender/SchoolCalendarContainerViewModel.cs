/*
 * Loads the app-wide building data for the school calendar tab and exposes a bindable flag that
 * says whether it is available. The command serves bindings, and GetData serves callers that must
 * await the load. Both fetch only while App.BuildingData is null, so data fetched by any tab is
 * reused, and both set the flag from the shared value afterwards.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace WelviVan.ViewModels.SchoolCalender
{
    /// <summary>
    /// Container for the school calendar tab; loads the shared building data the calendar pages
    /// read.
    /// </summary>
    public class SchoolCalendarContainerViewModel : BaseViewModel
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


        public SchoolCalendarContainerViewModel():base()
        {

        }

        /// <summary>
        /// Cached in its field, so every binding shares one Command instance.
        /// </summary>
        Command _loadSchoolMapInformationCommand;
        public ICommand LoadSchoolMapInformationCommand =>
            _loadSchoolMapInformationCommand ?? (_loadSchoolMapInformationCommand = new Command(async () =>
            {
               if(App.BuildingData == null)
                {
                    App.BuildingData = await BuildingCommon.GetBuildingData();
                }

                // Assigned even when no fetch ran, so a container opened after another tab loaded
                // the data reports true at once.
                IsBuildingDataLoaded = App.BuildingData != null;               

            }));

        /// <summary>
        /// Any exception while loading is swallowed, leaving IsBuildingDataLoaded as it was.
        /// </summary>
        public async Task GetData()
        {
            try
            {
                if (App.BuildingData == null)
                {
                    App.BuildingData = await BuildingCommon.GetBuildingData();
                }

                IsBuildingDataLoaded = App.BuildingData != null;
            }catch(Exception ex) { }
        }

    }
}
