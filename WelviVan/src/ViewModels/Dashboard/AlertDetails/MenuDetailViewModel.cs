/*
 * Holds the EventModel shown on a menu detail page. Setting EventInfo, including through the
 * constructor, raises an EventInfo change notification for bound views.
 */
using WelviVan.Models;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Dashboard.AlertDetails
{
    public class MenuDetailViewModel : BaseViewModel
    {
        public INavigation Navigation { get; set; }

        EventModel _eventInfo;

        public MenuDetailViewModel(EventModel data)
        {
            EventInfo = data;
        }

        public EventModel EventInfo
        {
            get { return _eventInfo; }
            set
            {
                _eventInfo = value;
                OnPropertyChanged("EventInfo");
            }
        }
    }
}
