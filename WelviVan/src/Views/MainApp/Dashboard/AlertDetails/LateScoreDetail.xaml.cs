/*
 * Shows the detail page for one event: the constructor wraps the event in a view model, gives it
 * this page's navigation and makes it the binding context.
 */
using WelviVan.Models;
using WelviVan.Resources;
using WelviVan.ViewModels.Dashboard.AlertDetails;
using WelviVan.Views.MainApp.Base;
using Xamarin.Forms;

namespace WelviVan.Views.MainApp.Dashboard.AlertDetails
{
    public partial class LateScoreDetail : BaseContentPage
    {
        /// <summary>
        /// Yields null whenever the binding context is anything other than this view model type.
        /// </summary>
        public LateScoreDetailViewModel ViewModel => BindingContext as LateScoreDetailViewModel;
        private EventModel _eventModel;

        public LateScoreDetail(EventModel eventModel)
        {
            InitializeComponent();

            _eventModel = eventModel;

            var viewModel = new LateScoreDetailViewModel(_eventModel)
            {
                Navigation = this.Navigation
            };

            BindingContext = viewModel;
        }

        public override void ConfigureNavigationView(bool allowStudentSelection, string title)
        {
            // Ignores both arguments, so student selection stays off and the localized late-score
            // title is used.
            base.ConfigureNavigationView(false, AppResources.LateScoreDetail);
        }
    }
}
