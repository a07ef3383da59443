/*
 * Holds one dashboard event for a detail screen and exposes it with bindable flags. The
 * constructor stores the event, sets HasData to false and creates a new LunchViewModel. The flag
 * setters raise change notifications through SetProperty. TouchCommand passes its string parameter
 * to the phone feature service's Email call.
 */
using System.Windows.Input;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Services;
using WelviVan.ViewModels.Lunch;
using Xamarin.Forms;
using static WelviVan.Helpers.EventsCommon;
using AppResources = WelviVan.Resources.AppResources;

namespace WelviVan.ViewModels.Dashboard
{
    public class DashboardInfoViewModel : BaseViewModel
    {
        public INavigation Navigation { get; set; }
        public readonly LunchViewModel LunchViewModel;

        public DashboardInfoViewModel(EventModel data)
        {
            HasData = false;
            EventInfo = data;
            LunchViewModel = new LunchViewModel();
        }

        private bool _hasData;
        public bool HasData
        {
            get => _hasData;
            set => SetProperty(ref _hasData, value);
        }
        /// <summary>
        /// False when EventInfo is null or its Location is null or empty. It is computed on each
        /// read and raises no notification of its own, so a binding sees a new value only when it
        /// re-reads after the EventInfo notification.
        /// </summary>
        public bool ShouldLocationBeVisible => !string.IsNullOrEmpty(EventInfo?.Location);
        private bool _isVisible;
        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        private EventModel _eventInfo;
        public EventModel EventInfo
        {
            get => _eventInfo;
            set
            {
                _eventInfo = value;
                OnPropertyChanged(nameof(EventInfo));
            }
        }
        private bool _allowPayment;
        public bool AllowPayment
        {
            get => _allowPayment;
            set => SetProperty(ref _allowPayment, value);
        }
        public string MakeAPaymentString => AppResources.Make_a_payment;

        /// <summary>
        /// A new Command is built each time this property is read. The string parameter is passed
        /// unchanged to Email.
        /// </summary>
        public ICommand TouchCommand => new Command<string>((x)=>
        {
            App.PhoneFeatureService.Email(x);
        });
    }
}
