/*
 * Holds the EventModel for a lunch account alert detail page and notifies bindings when it
 * changes. The constructor also creates a separate LunchViewModel for the page to use.
 */
using WelviVan.Models;
using WelviVan.ViewModels.Lunch;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Dashboard.AlertDetails
{
    public class LunchAccountDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Readonly, so it is assigned only in the constructor, and one instance lives as long as
        /// this view model.
        /// </summary>
        public readonly LunchViewModel LunchViewModel;

        public INavigation Navigation { get; set; }

        EventModel _LunchAccountDetailInfo;
        public LunchAccountDetailViewModel(EventModel data)
        {
            LunchAccountDetailInfo = data;
            LunchViewModel = new LunchViewModel();
        }

        public EventModel LunchAccountDetailInfo
        {
            get { return _LunchAccountDetailInfo; }
            set
            {
                _LunchAccountDetailInfo = value;
                OnPropertyChanged("LunchAccountDetailInfo");
            }
        }
    }
}
