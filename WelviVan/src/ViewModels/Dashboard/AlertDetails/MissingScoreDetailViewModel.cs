/*
 * Keeps the EventModel for a missing score alert detail page and notifies bindings when it
 * changes. TouchCommand treats its string parameter as an address and passes it to
 * App.PhoneFeatureService.Email, creating a new Command on every property read.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using System.Windows.Input;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Dashboard.AlertDetails
{
    public class MissingScoreDetailViewModel : BaseViewModel
    {
        public INavigation Navigation { get; set; }

        EventModel _MissingScoreInfo;

        public MissingScoreDetailViewModel(EventModel data)
        {
            MissingScoreInfo = data;
        }

        public EventModel MissingScoreInfo
        {
            get { return _MissingScoreInfo; }
            set
            {
                _MissingScoreInfo = value;
                OnPropertyChanged("MissingScoreInfo");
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
