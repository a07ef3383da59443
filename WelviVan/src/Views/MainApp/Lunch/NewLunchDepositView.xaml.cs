using System;
using System.Collections.ObjectModel;
using WelviVan.Models;
using WelviVan.ViewModels.Lunch;
using WelviVan.Views.MainApp.Base;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.Lunch
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewLunchDepositView : BaseContentPage
    {
        public NewLunchDepositViewModel ViewModel => BindingContext as NewLunchDepositViewModel;

        public NewLunchDepositView(ObservableCollection<LunchModel> lunchList)
        {
            InitializeComponent();
            BindingContext = new NewLunchDepositViewModel(lunchList) { Navigation = Navigation };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The family's saved payment methods; the first is selected when they arrive.
            ViewModel.LoadCustomerPaymentDataCommand.Execute(null);
        }

        /// <summary>
        /// The card and bank fields show only for a new account (PaymentMethodID "0").
        /// </summary>
        void SaveAccount_SelectedIndexChanged(object sender, EventArgs e)
        {
            ViewModel.IsVisbleAddNewAcc = ViewModel.SelectedSaveAccount.PaymentMethodID == "0";
        }
    }
}
