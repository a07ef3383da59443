/*
 * Backs the teachers screen. It loads building data into App once, exposes a toggle for the search
 * box, and forwards search text to the TeachersViewModel of the currently selected tab. Navigation
 * and TeacherSearchText are plain auto-properties that raise no change notification.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Teachers
{
    public class TeachersCollectionViewModel : BaseViewModel
    {
        Command _loadSchoolInformationCommand;
        bool _isBuildingDataLoaded;
        Command _searchViewTappedCommand;
        bool _showSearchView;
        Command<string> _searchTeachersCommand;

        public TeachersCollectionViewModel(Page rootPage) : base(rootPage)
        {
        }

        /// <summary>
        /// Holds all our TeachersViewModel ViewModels we create
        /// to be shared between the CollectionView and TabView
        /// </summary>
        public List<TeachersViewModel> ViewModelCollection { get; set; } = new List<TeachersViewModel>();

        /// <summary>
        /// Loads needed app data 
        /// </summary>
        public ICommand LoadSchoolInformationCommand
        {
            get
            {
                // Building data is fetched only while App.BuildingData is null, so later runs
                // reuse the cached value.
                return _loadSchoolInformationCommand ?? (_loadSchoolInformationCommand = new Command(async () =>
                {
                    if (App.BuildingData is null)
                    {
                        App.BuildingData = await BuildingCommon.GetBuildingData();
                    }

                    // This is true whenever data is present, whether it was fetched now or
                    // earlier. A fetch that returns null leaves it false.
                    IsBuildingDataLoaded = App.BuildingData is object;
                }));
            }
        }

        /// <summary>
        /// Indicates if building data is loaded on app
        /// </summary>
        public bool IsBuildingDataLoaded
        {
            get
            {
                return _isBuildingDataLoaded;
            }
            set
            {
                _isBuildingDataLoaded = value;
                // The setter raises the notification every time, even when the value is unchanged.
                OnPropertyChanged(nameof(IsBuildingDataLoaded));
            }
        }
        public INavigation Navigation { get; set; }

        public ICommand SearchViewTappedCommand
        {
            get
            {
                return _searchViewTappedCommand ?? (_searchViewTappedCommand = new Command(() =>
                {
                    // Each tap flips visibility: hidden becomes shown, and the next tap hides it
                    // again.
                    ShowSearchView = !ShowSearchView;
                }));
            }
        }

        /// <summary>
        /// Indicates whether to show the search view
        /// </summary>
        public bool ShowSearchView
        {
            get
            {
                return _showSearchView;
            }
            set
            {
                _showSearchView = value;
                OnPropertyChanged(nameof(ShowSearchView));
            }
        }

        /// <summary>
        /// Holds the text to search for teachers
        /// </summary>
        public string TeacherSearchText { get; set; }

        /// <summary>
        /// Page must be a TeachersView whose selected tab has a TeachersViewModel as its binding
        /// context; otherwise one of the as-casts yields null and the call throws. The search
        /// string x is passed unchanged to that tab's LoadTeachersCommand.
        /// </summary>
        public ICommand SearchTeachers => _searchTeachersCommand ?? (_searchTeachersCommand = new Command<string>((x) =>
        {
            (((Page as Views.MainApp.Teachers.TeachersView).GetTabView.SelectedItem as Telerik.XamarinForms.Primitives.TabViewItem).BindingContext as TeachersViewModel).LoadTeachersCommand.Execute(x);
        }));
    }
}
