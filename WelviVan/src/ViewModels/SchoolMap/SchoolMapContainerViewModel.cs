/*
 * Makes sure the shared building data is loaded before the school map views use it. Both the
 * command and GetData fetch it through BuildingCommon.GetBuildingData only while App.BuildingData
 * is null, store it there, and set IsBuildingDataLoaded from whether the data now exists.
 */
using Acr.UserDialogs;
using WelviVan.Helpers;
using WelviVan.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace WelviVan.ViewModels.SchoolMap
{
    public class SchoolMapContainerViewModel : BaseViewModel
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


        public SchoolMapContainerViewModel():base()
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

        /// <summary>
        /// An awaitable form of the command's logic, for callers that must wait for the data before
        /// going on. A null fetch result leaves IsBuildingDataLoaded false, and the next call
        /// fetches again.
        /// </summary>
        public async Task GetData()
        {
            if (App.BuildingData == null)
            {
                App.BuildingData = await BuildingCommon.GetBuildingData();
            }

            IsBuildingDataLoaded = App.BuildingData != null;
        }
    }
}
