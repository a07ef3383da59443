/*
 * Holds one event record for a details page and offers a command that passes its string parameter
 * to the app's phone feature service to send an email.
 */
namespace WelviVan.ViewModels.MainApp.SchoolInformation
{
	public class EventInfoViewModel : BaseViewModel		
    
    {
        private Models.AssignemntModel _eventInfo;


        public EventInfoViewModel(Models.AssignemntModel data)
		{
			EventInfo = data;
        }

        public Models.AssignemntModel EventInfo
        {
            get { return _eventInfo; }
            set { _eventInfo = value; OnPropertyChanged("EventInfo"); }
        }

        /// <summary>
        /// A new command is built each time this property is read.
        /// </summary>
        public System.Windows.Input.ICommand TouchCommand
        {
            get
            {
                return new Xamarin.Forms.Command<string>(x =>
                {
                    App.PhoneFeatureService.Email(x);
                });
            }
        }
    }
}
