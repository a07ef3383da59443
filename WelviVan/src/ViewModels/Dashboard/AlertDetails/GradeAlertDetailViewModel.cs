/*
 * Exposes one EventModel for a grade alert detail page and notifies bindings when it is replaced.
 * TouchCommand hands its string parameter straight to App.PhoneFeatureService.Email, and a new
 * Command object is created each time the property is read.
 */
using WelviVan.Models;
using WelviVan.ViewModels.Lunch;
using System.Windows.Input;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Dashboard.AlertDetails
{
    public class GradeAlertDetailViewModel : BaseViewModel
    {
        public INavigation Navigation { get; set; }

        EventModel _GradeAlertInfo;

        public GradeAlertDetailViewModel(EventModel data)
        {
            GradeAlertInfo = data;
        }

        public EventModel GradeAlertInfo
        {
            get { return _GradeAlertInfo; }
            set
            {
                _GradeAlertInfo = value;
                OnPropertyChanged("GradeAlertInfo");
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
