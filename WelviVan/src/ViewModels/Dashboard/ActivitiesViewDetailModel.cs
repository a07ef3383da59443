/*
 * Turns one activity record into display data: the constructor writes start and end text into the
 * record's EventDate, and two commands pass an email address or the record's phone number to the
 * app's phone feature service.
 */
using WelviVan.Models;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Dashboard
{
    public class ActivitiesViewDetailModel : BaseViewModel
    {
        public INavigation Navigation { get; set; }
        private ActivitiesModel _activitiesInfo;
        public ActivitiesViewDetailModel(ActivitiesModel data)
        {
            try
            {
                ActivitiesInfo = data;
                if (ActivitiesInfo != null)
                {
                    // Formatting both ends as year, month and day compares calendar days only, so
                    // an event running 9:00 to 11:30 on one day gets one date line, then "9:00 AM
                    // - 11:30 AM".
                    if (ActivitiesInfo.StartDate.ToString("yyyy MM dd") == ActivitiesInfo.EndDate.ToString("yyyy MM dd"))
                    {
						var SDate = Convert.ToDateTime(ActivitiesInfo.StartDate);
						var EDate = Convert.ToDateTime(ActivitiesInfo.EndDate);
						ActivitiesInfo.EventDate = SDate.ToString("dddd, MMMM dd") + Environment.NewLine + SDate.ToString("h:mm tt") + " - " + EDate.ToString("h:mm tt");
					}
                    else
                    {

						// Events that cross days show each end's weekday, date and time on its own
						// line.
						var SDate = Convert.ToDateTime(ActivitiesInfo.StartDate);
						var EDate = Convert.ToDateTime(ActivitiesInfo.EndDate);
						ActivitiesInfo.EventDate = SDate.ToString("dddd, MMMM dd  h:mm tt") + Environment.NewLine + EDate.ToString("dddd, MMMM dd  h:mm tt");
					}

				}
            }
            catch (Exception ex)
            {

            }
        }
        public ActivitiesModel ActivitiesInfo
        {
            get
            {
                return _activitiesInfo;
            }
            set
            {
                _activitiesInfo = value;
                OnPropertyChanged(nameof(ActivitiesInfo));
            }
        }
        public ICommand TouchCommand
        {
            get
            {
                // A new Command is built on each read, and its string parameter is the address
                // passed to Email.
                return new Command<string>((x) =>
                {
                    App.PhoneFeatureService.Email(x);

                });
            }
        }

		private Command _callPhoneCommand;
		public ICommand CallNumber
		{
			get
			{
				// Built once and cached; the command parameter is ignored and the number always
				// comes from ActivitiesInfo.ContactPhone, with a null number doing nothing.
				return _callPhoneCommand ?? (_callPhoneCommand = new Command<string>((x) =>
				{
					try
					{
						var phone = ActivitiesInfo.ContactPhone;
						if (phone != null)
						{
							App.PhoneFeatureService.Call(phone);
						}
					}
					catch (Exception ex)
					{

					}

				}));
			}
		}
	}
}
