/*
 * Login page code-behind that creates its view model, mirrors the model's busy state as a loading
 * overlay, shows the biometric button for face or fingerprint types, and starts biometric login on
 * appearing when enabled. The handler is attached in the constructor and detached in
 * OnDisappearing.
 */
using WelviVan.Views.MainApp.Base;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using System.Net.NetworkInformation;
using Acr.UserDialogs;
using System.Diagnostics.CodeAnalysis;
using WelviVan.ViewModels.MainApp;

namespace WelviVan.Views.MainApp.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserLoginPage : BaseContentPage
    {
        /// <summary>
        /// Yields null if BindingContext is replaced by another type.
        /// </summary>
        private UserLoginViewModel CurrentViewModel => BindingContext as UserLoginViewModel;

         
        public UserLoginPage()
        {
            InitializeComponent();
            
            BindingContext = new UserLoginViewModel(this);
            (BindingContext as UserLoginViewModel).PropertyChanged += UserLoginPage_PropertyChanged;
            // Runs after the subscription, so property changes raised while loading reach the
            // handler.
            CurrentViewModel.LoadImageSourceCommand.Execute(null);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Both flags must be true; otherwise the user logs in manually.
            if (CurrentViewModel.IsEnrolledInBiometrics && CurrentViewModel.ShouldShowBiometricPrompt)
            {
                CurrentViewModel.UserLoginPage_Login_Biometric.Execute(null);
            }
        }

        private void UserLoginPage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsBusy")
            {
                if (CurrentViewModel.IsBusy)
                {
                    UserDialogs.Instance.ShowLoading();
                }

                if (!CurrentViewModel.IsBusy)
                {
                    UserDialogs.Instance.HideLoading();
                }
            }

            // Recomputed on every property change, comparing AuthType with the enum member names
            // as strings.
            touchButton.IsVisible = CurrentViewModel.AuthType == AuthenticationType.Face.ToString() || CurrentViewModel.AuthType == AuthenticationType.Fingerprint.ToString();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            (BindingContext as UserLoginViewModel).PropertyChanged -= UserLoginPage_PropertyChanged;
        }
    }
}
