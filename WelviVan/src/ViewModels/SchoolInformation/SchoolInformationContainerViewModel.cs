/*
 * Loads the shared building data on demand. The command fetches it through
 * BuildingCommon.GetBuildingData only while App.BuildingData is still null and caches it there,
 * then sets IsBuildingDataLoaded so the view can show content once data exists.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Services;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace WelviVan.ViewModels.SchoolInformation
{
    public class SchoolInformationContainerViewModel : BaseViewModel
    {
        public SchoolInformationContainerViewModel(Page rootPage) : base(rootPage)
        {
        }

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

        Command _loadSchoolInformationCommand;
        public ICommand LoadSchoolInformationCommand =>
            _loadSchoolInformationCommand ?? (_loadSchoolInformationCommand = new Command(async () =>
            {
                if (App.BuildingData == null)
                {
                    App.BuildingData = await BuildingCommon.GetBuildingData();
                }

                // A null fetch result leaves the cache empty, so the next run of the command tries
                // the fetch again.
                IsBuildingDataLoaded = App.BuildingData != null;

            }));
    }
}
