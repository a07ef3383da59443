/*
 * Shows one attendance record's absence details; the record is wrapped in a view model used as
 * binding context, and each time the page appears it hands that view model its navigation and
 * collapses the days rows when Days is null.
 */
using WelviVan.Resources;
using WelviVan.ViewModels.Attendance;
using WelviVan.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Views.MainApp.Base;

namespace WelviVan.Views.MainApp.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AbsenceInfoView : BaseContentPage
    {
        /// <summary>
        /// Null when the binding context is not an AbsenceInfoViewModel, as after the parameterless
        /// constructor, hence the null check in OnAppearing.
        /// </summary>
        public AbsenceInfoViewModel viewModel => BindingContext as AbsenceInfoViewModel;

        public AbsenceInfoView()
        {
            InitializeComponent();
            Title = "Absence Info";
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML is loaded before the binding context
        /// is set.
        /// </summary>
        public AbsenceInfoView(AttendanceModel model) : this()
        {
            BindingContext = new AbsenceInfoViewModel(model);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (viewModel != null)
            {
                viewModel._navigation = Navigation;

                if(viewModel.Days == null)
                {
                    // Zeroing both row heights and hiding the divider removes the days section;
                    // nothing restores it here.
                    GridDefinition.RowDefinitions[0].Height = new GridLength(0);
                    GridDefinition.RowDefinitions[1].Height = new GridLength(0);
                    DaysDivideLine.IsVisible = false;
                }
                 
            }
        }

        public override void ConfigureNavigationView(bool allowsStudentSelection = false, string title = "")
        {
            // Any title passed in is discarded for the localized resource string.
            title = AppResources.AbsenceInfo;

            base.ConfigureNavigationView(allowsStudentSelection, title);
        }
    }
}
