/*
 * Wraps one EventModel for an activity detail page. The constructor builds a display string for
 * the event's date range, and the page also gets a cached command that dials the event's contact
 * phone through App.PhoneFeatureService. EventDate is computed only once, in the constructor, so
 * assigning a new ActivitiesInfo later does not refresh it.
 */
using WelviVan.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Dashboard.AlertDetails
{
    public class ActivitiesDetailViewModel : BaseViewModel
    {
        public INavigation Navigation { get; set; }

        EventModel _ActivitiesInfo;

        /// <summary>
        /// Starts empty and stays empty when data is null or when date formatting throws, because
        /// the constructor's catch leaves it untouched.
        /// </summary>
        string _EventDate = string.Empty;

        Command _callPhoneCommand;

        public ActivitiesDetailViewModel(EventModel data)
        {
            try
            {
                ActivitiesInfo = data;
                if (ActivitiesInfo != null)
                {
                    // Formatting both dates as year, month and day tests for the same calendar day
                    // and ignores the time of day. A same-day event shows the weekday and date
                    // once, then a time range such as 9:00 AM - 10:30 AM on the next line.
                    // Otherwise the full start and end stamps go on separate lines.
                    if (ActivitiesInfo.StartDate.ToString("yyyy MM dd") == ActivitiesInfo.EndDate.ToString("yyyy MM dd"))
                    {
                        DateTime sd = Convert.ToDateTime(ActivitiesInfo.StartDate);
                        DateTime ed = Convert.ToDateTime(ActivitiesInfo.EndDate);

                        EventDate = sd.ToString("dddd, MMMM dd")
                            + Environment.NewLine + sd.ToString("h:mm tt") + " - " + ed.ToString("h:mm tt");
                    }
                    else
                    {
                        DateTime sd = Convert.ToDateTime(ActivitiesInfo.StartDate);
                        DateTime ed = Convert.ToDateTime(ActivitiesInfo.EndDate);

                        EventDate = sd.ToString("dddd, MMMM dd  h:mm tt")
                            + Environment.NewLine + ed.ToString("dddd, MMMM dd  h:mm tt");
                    }
                }
            }
            catch (Exception) { }
        }
        public EventModel ActivitiesInfo
        {
            get { return _ActivitiesInfo; }
            set
            {
                _ActivitiesInfo = value;
                OnPropertyChanged("ActivitiesInfo");
            }
        }

        public string EventDate
        {
            get { return _EventDate; }
            set
            {
                _EventDate = value;
                OnPropertyChanged("EventDate");
            }
        }

        public ICommand CallNumber
        {
            get
            {
                // Built on first access and then reused. The command parameter is ignored and the
                // number comes from ActivitiesInfo.ContactPhone. A null number skips the call, and
                // a null ActivitiesInfo throws inside the try and is swallowed.
                return _callPhoneCommand ?? (_callPhoneCommand = new Command<string>(x => 
                {
                    try
                    {
                        var phoneNumber = ActivitiesInfo.ContactPhone;

                        if (phoneNumber != null)
                        {
                            App.PhoneFeatureService.Call(phoneNumber);
                        }
                    }
                    catch (Exception) { }
                }));
            }
        }
    }
}
