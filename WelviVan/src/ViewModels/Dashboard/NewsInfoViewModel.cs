/*
 * Holds one news item for display and provides a command that hands an address string to the phone
 * feature service's Email call.
 */
using System.Windows.Input;
using Xamarin.Forms;
using WelviVan.Models;
using WelviVan.Services;

namespace WelviVan.ViewModels.Dashboard
{
    public class NewsInfoViewModel : BaseViewModel
    {
        private NewsModel _SelectedNews;
        public NewsModel SelectedNews
        {
            get => _SelectedNews;
            set
            {
                _SelectedNews = value;
                OnPropertyChanged(nameof(SelectedNews));
            }
        }

        private Command _sendEmailCommand;
        /// <summary>
        /// The command is created on first read and cached in _sendEmailCommand, so every later
        /// read returns the same instance. Its string parameter goes to Email unchanged.
        /// </summary>
        public ICommand SendEmail => _sendEmailCommand ??
                                     (_sendEmailCommand = new Command<string>(x =>
                                     {
                                         App.PhoneFeatureService.Email(x);
                                     }));


        public NewsInfoViewModel(NewsModel newsModel)
        {
            SelectedNews = newsModel;
        }
    }
}
