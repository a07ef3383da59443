/*
 * Holds one EventModel for an attendance alert detail page. Replacing AttendanceAlertDetailInfo,
 * which the constructor also does, raises a change notification so bound views redraw.
 */
using WelviVan.Models;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Dashboard.AlertDetails
{
    public class AttendanceAlertDetailViewModel : BaseViewModel
    {
        public INavigation Navigation { get; set; }

        EventModel _AttendanceAlertDetailInfo;

        public AttendanceAlertDetailViewModel(EventModel data)
        {
            AttendanceAlertDetailInfo = data;
        }
        public EventModel AttendanceAlertDetailInfo
        {
            get { return _AttendanceAlertDetailInfo; }
            set
            {
                _AttendanceAlertDetailInfo = value;
                OnPropertyChanged("AttendanceAlertDetailInfo");
            }
        }
    }
}
