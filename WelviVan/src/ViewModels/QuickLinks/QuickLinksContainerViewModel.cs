/*
 * Loads the app-wide building data on demand for the quick links tab and exposes whether it is
 * available through a bindable flag. The command fetches only while App.BuildingData is null, so
 * data already loaded by another tab is reused, and the flag is then taken from the shared value.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Services;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace WelviVan.ViewModels.QuickLinks
{
    /// <summary>
    /// Container for the quick links tab; loads the shared building data the link pages read.
    /// </summary>
    public class QuickLinksContainerViewModel : BaseViewModel
    {
        public QuickLinksContainerViewModel(Page rootPage) : base(rootPage)
        {
        }

        bool _isQuickLinksDataLoaded;
        public bool IsQuickLinksDataLoaded
        {
            get { return _isQuickLinksDataLoaded; }
            set
            {
                _isQuickLinksDataLoaded = value;
                OnPropertyChanged(nameof(IsQuickLinksDataLoaded));
            }
        }

        Command _quickLinksCommand;
        public ICommand QuickLinksCommand =>
            _quickLinksCommand ?? (_quickLinksCommand = new Command(async () =>
            {
                if (App.BuildingData == null)
                {
                    App.BuildingData = await BuildingCommon.GetBuildingData();
                }

                // Set on every run, even when no fetch happened.
                IsQuickLinksDataLoaded = App.BuildingData != null;

            }));
    }
}
