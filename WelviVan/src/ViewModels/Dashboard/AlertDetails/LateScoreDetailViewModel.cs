/*
 * Holds the EventModel behind a late score alert detail page and notifies bindings when it
 * changes. TouchCommand passes its string parameter unchanged to App.PhoneFeatureService.Email and
 * builds a fresh Command each time the getter runs.
 */
using WelviVan.Models;
using System.Windows.Input;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Dashboard.AlertDetails
{
    public class LateScoreDetailViewModel : BaseViewModel
    {
        public INavigation Navigation { get; set; }

        EventModel _LateScoreInfo;

        public LateScoreDetailViewModel(EventModel data)
        {
            LateScoreInfo = data;
        }

        public EventModel LateScoreInfo
        {
            get { return _LateScoreInfo; }
            set
            {
                _LateScoreInfo = value;
                OnPropertyChanged("LateScoreInfo");
            }
        }

        public ICommand TouchCommand
        {
            get
            {
                return new Command<string>(x =>
                {
                    App.PhoneFeatureService.Email(x);
                });
            }
        }
    }
}
