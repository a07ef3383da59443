/*
 * Runs a modal form that takes a lunch deposit and pays it by card or by bank account, using
 * either a saved payment method or newly entered details. The constructor receives the lunch
 * accounts and fills the expiry-month, expiry-year and bank account-type pickers. Picking an
 * account or typing an amount recomputes the fee text and the total through SetPaymentValues.
 * LoadCustomerPaymentDataCommand fetches the family's payment customer and saved methods, and
 * these later decide whether a customer must be created first. SubmitCommand checks the input and
 * the amount range, then FinalizeOnlineDeposit charges a saved method, tokenizes and saves a new
 * one, or tokenizes and charges it once; the charge outcome is shown in an alert and kept in a
 * shared success flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using WelviVan.Models;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Lunch
{
    /// <summary>
    /// Holds the form state bound by the deposit page. It also holds the small amount of
    /// payment-customer state that one submit carries from customer creation through to the final
    /// charge.
    /// </summary>
    public class NewLunchDepositViewModel : BaseViewModel
    {
        /// <summary>
        /// The order matters here. _SaveList must be assigned before AccountType runs, because
        /// AccountType reads SaveList[0] to pick the default lunch account, and that assignment
        /// triggers the first fee calculation.
        /// </summary>
        public NewLunchDepositViewModel(ObservableCollection<LunchModel> lunchList)
        {
            _SaveList = lunchList;
            GetMonth();
            GetYear();
            AccountType();
        }
        /// <summary>
        /// The constructor does not set this. The creator must assign it before CancelCommand or a
        /// successful submit tries to pop a page.
        /// </summary>
        public INavigation Navigation { get; set; }

        private string _FirstName;
        public string FirstName
        {
            get { return _FirstName; }
            set
            {
                _FirstName = value;
                OnPropertyChanged("FirstName");
            }
        }

        private string _LastName;
        public string LastName
        {
            get { return _LastName; }
            set
            {
                _LastName = value;
                OnPropertyChanged("LastName");
            }
        }

        /// <summary>
        /// Read only by the card token requests. VerifyInput requires it only when card mode is on
        /// and the new-account entry is visible.
        /// </summary>
        private string _CreditCardNumber = string.Empty;
        public string CreditCardNumber
        {
            get { return _CreditCardNumber; }
            set
            {
                _CreditCardNumber = value;
                OnPropertyChanged("CreditCardNumber");
            }
        }

        private string _BankAccountNumber = string.Empty;
        public string BankAccountNumber
        {
            get { return _BankAccountNumber; }
            set
            {
                _BankAccountNumber = value;
                OnPropertyChanged("BankAccountNumber");
            }
        }

        /// <summary>
        /// Sent as bank_routing_number in the bank token requests. VerifyInput requires it only for
        /// a new bank account.
        /// </summary>
        private string _BankRountingNumber = string.Empty;
        public string BankRountingNumber
        {
            get { return _BankRountingNumber; }
            set
            {
                _BankRountingNumber = value;
                OnPropertyChanged("BankRountingNumber");
            }
        }

        /// <summary>
        /// Sent as csc with the card token request. It is cleared together with the other entry
        /// fields after a successful payment.
        /// </summary>
        private string _SecureCode = string.Empty;
        public string SecureCode
        {
            get { return _SecureCode; }
            set
            {
                _SecureCode = value;
                OnPropertyChanged("SecureCode");
            }
        }

        /// <summary>
        /// Sent with customer creation and the token charge. ValidateDeposit requires it and checks
        /// its format only when no saved method is selected.
        /// </summary>
        private string _Email = string.Empty;
        public string Email
        {
            get { return _Email; }
            set
            {
                _Email = value;
                OnPropertyChanged("Email");
            }
        }


        /// <summary>
        /// Display-only total, including fees, formatted to two decimals by SetPaymentValues. The
        /// charge requests recompute the amount themselves and do not read this string.
        /// </summary>
        private string _TotalChargeAmount = string.Empty;
        public string TotalChargeAmount
        {
            get { return _TotalChargeAmount; }
            set
            {
                _TotalChargeAmount = value;
                OnPropertyChanged("TotalChargeAmount");
            }
        }

        private string _DepositAmount;
        public string DepositAmount
        {
            get { return _DepositAmount; }
            set
            {
                _DepositAmount = value;
                // The recalculation runs before the change notification, so a binding that reacts
                // to DepositAmount already sees the updated total and fee text.
                SetPaymentValues();
                OnPropertyChanged("DepositAmount");
            }
        }


        /// <summary>
        /// Starts as an empty object and is replaced when LoadCustomerPaymentDataCommand succeeds.
        /// Its CustomerPaymentID decides whether FinalizeOnlineDeposit creates a customer, and it
        /// is overwritten with the new customer ID so that ChargeCustomer can read it.
        /// </summary>
        PaymentCustomerData paymentCustomerData = new PaymentCustomerData();

        public CustomerPaymentMethods[] TheCustomerPaymentMethods { get; set; }

        /// <summary>
        /// Human-readable fee description, such as "Includes Convenience Fees: 3% + $1.50", built
        /// by SetPaymentValues.
        /// </summary>
        private string _ConvenienceFee = string.Empty;
        public string ConvenienceFee
        {
            get { return _ConvenienceFee; }
            set
            {
                _ConvenienceFee = value;
                OnPropertyChanged("ConvenienceFee");
            }
        }
        /// <summary>
        /// These three strings are image names that the toggle commands swap between the selected
        /// and unselected pairs. Their starting values match the default card mode.
        /// </summary>
        private string _PaymentImage = "payment_selected";
        public string PaymentImage
        {
            get { return _PaymentImage; }
            set
            {
                _PaymentImage = value;
                OnPropertyChanged("PaymentImage");
            }
        }

        private string _BankImage = "account_unselected";
        public string BankImage
        {
            get { return _BankImage; }
            set
            {
                _BankImage = value;
                OnPropertyChanged("BankImage");
            }
        }

        private string _ChipImage = "chip";
        public string ChipImage
        {
            get { return _ChipImage; }
            set
            {
                _ChipImage = value;
                OnPropertyChanged("ChipImage");
            }
        }

        /// <summary>
        /// This flag and BankIsSelected are always set as a pair by the toggle commands, and the
        /// accountType field is set alongside them. VerifyInput reads the flags, and the token
        /// methods read the integer.
        /// </summary>
        private bool _CreditCardIsSelected = true;
        public bool CreditCardIsSelected
        {
            get { return _CreditCardIsSelected; }
            set
            {
                _CreditCardIsSelected = value;
                OnPropertyChanged("CreditCardIsSelected");
            }
        }

        private bool _BankIsSelected = false;
        public bool BankIsSelected
        {
            get { return _BankIsSelected; }
            set
            {
                _BankIsSelected = value;
                OnPropertyChanged("BankIsSelected");
            }
        }

        /// <summary>
        /// When set and no saved method is chosen, FinalizeOnlineDeposit attaches the new token to
        /// the customer through UpdateCustomerToken instead of charging the token once.
        /// </summary>
        private bool _chechboxSaveAccount = false;
        public bool chechboxSaveAccount
        {
            get { return _chechboxSaveAccount; }
            set
            {
                _chechboxSaveAccount = value;
                OnPropertyChanged("chechboxSaveAccount");
            }
        }

        /// <summary>
        /// Holds Checking and Savings. The selected Value, "checking" or "savings", is sent as
        /// bank_account_type.
        /// </summary>
        private ObservableCollection<Values> _AccountTypeList;
        public ObservableCollection<Values> AccountTypeList
        {
            get { return _AccountTypeList; ; }
            set
            {
                _AccountTypeList = value;
                this.OnPropertyChanged("AccountTypeList");
            }
        }

        /// <summary>
        /// Index 0 is a "0" placeholder. The twelve real entries carry two-digit values, "01" to
        /// "12", which go out as card_exp_month.
        /// </summary>
        private ObservableCollection<Values> _ExpMonthList;
        public ObservableCollection<Values> ExpMonthList
        {
            get { return _ExpMonthList; ; }
            set
            {
                _ExpMonthList = value;
                this.OnPropertyChanged("ExpMonthList");
            }
        }

        /// <summary>
        /// Index 0 is a "0" placeholder, followed by four-digit years. The selected Value goes out
        /// as card_exp_year.
        /// </summary>
        private ObservableCollection<Values> _ExpYearList;
        public ObservableCollection<Values> ExpYearList
        {
            get { return _ExpYearList; ; }
            set
            {
                _ExpYearList = value;
                this.OnPropertyChanged("ExpYearList");
            }
        }

        private Values _SelectedExpMonth;
        public Values SelectedExpMonth
        {
            get { return _SelectedExpMonth; ; }
            set
            {
                _SelectedExpMonth = value;
                this.OnPropertyChanged("SelectedExpMonth");
            }
        }

        private Values _SelectedAccountType;
        public Values SelectedAccountType
        {
            get { return _SelectedAccountType; ; }
            set
            {
                _SelectedAccountType = value;
                this.OnPropertyChanged("SelectedAccountType");
            }
        }

        private Values _SelectedExpYear;
        public Values SelectedExpYear
        {
            get { return _SelectedExpYear; ; }
            set
            {
                _SelectedExpYear = value;
                this.OnPropertyChanged("SelectedExpYear");
            }
        }


        /// <summary>
        /// The lunch accounts passed to the constructor. Index 0 becomes the default
        /// SelectedAccount.
        /// </summary>
        private ObservableCollection<LunchModel> _SaveList = new ObservableCollection<LunchModel>();
        public ObservableCollection<LunchModel> SaveList
        {
            get { return _SaveList; ; }
            set
            {
                _SaveList = value;
                this.OnPropertyChanged("SaveList");
            }
        }
        /// <summary>
        /// Supplies public_key, the minimum and maximum deposit, the fee settings and StuRefNum for
        /// every calculation and charge. All of the amounts are read as hundredths and divided by
        /// 100.
        /// </summary>
        private LunchModel _SelectedAccount = new LunchModel();
        public LunchModel SelectedAccount
        {
            get { return _SelectedAccount; ; }
            set
            {
                _SelectedAccount = value;
                // A null value is stored but raises no notification and causes no recalculation.
                // Reading it later inside the try blocks throws and ends up in their catch.
                if (value == null)
                    return;
                this.OnPropertyChanged("SelectedAccount");
                // Changing the account changes the fee settings, so the total is recomputed
                // against the current DepositAmount.
                SetPaymentValues();
            }
        }

        /// <summary>
        /// Saved payment methods for the family, rebuilt from the loaded customer data.
        /// </summary>
        private ObservableCollection<CustomerPaymentMethods> _SaveAccountList = new ObservableCollection<CustomerPaymentMethods>();
        public ObservableCollection<CustomerPaymentMethods> SaveAccountList
        {
            get { return _SaveAccountList; }
            set
            {
                _SaveAccountList = value;
                if (value == null)
                    return;
                this.OnPropertyChanged("SaveAccountList");
                // Assigning a non-null list selects its first entry, so the list must hold at
                // least one item or the indexer throws out of the setter.
                SelectedSaveAccount = value[0];
            }
        }


        /// <summary>
        /// VerifyInput reads this to decide whether the card or bank detail fields are required in
        /// addition to the names.
        /// </summary>
        public bool _IsVisbleAddNewAcc;
        public bool IsVisbleAddNewAcc
        {
            get { return _IsVisbleAddNewAcc; }
            set
            {
                _IsVisbleAddNewAcc = value;
                OnPropertyChanged("IsVisbleAddNewAcc");
            }
        }

        /// <summary>
        /// Never null after assignment. Null is replaced with a new CustomerPaymentMethods, so
        /// callers read PaymentMethodID and AccountData without checking for null.
        /// </summary>
        private CustomerPaymentMethods _SelectedSaveAccount = new CustomerPaymentMethods();
        public CustomerPaymentMethods SelectedSaveAccount
        {
            get
            {
                return _SelectedSaveAccount;
            }
            set
            {
                if (value == null)
                    value = new CustomerPaymentMethods();
                _SelectedSaveAccount = value;
                OnPropertyChanged("SelectedSaveAccount");
            }
        }


        private bool _isExistingAccount;
        public bool ExistingAccount
        {
            get { return _isExistingAccount; }
            set
            {
                SetProperty(ref _isExistingAccount, value);
            }
        }



        private Command _loadCustomerPaymentData;

        /// <summary>
        /// The command is created once, on first access. Running it fetches the customer data, and
        /// a failed load (null) leaves the previous data and saved-method list untouched.
        /// </summary>
        public Command LoadCustomerPaymentDataCommand
        {
            get
            {
                return _loadCustomerPaymentData ?? (_loadCustomerPaymentData = new Command(async () =>
                {
                    PaymentCustomerData loadedData = await LoadCustomerPaymentData();
                    if (loadedData == null)
                        return;
                    // This must be stored before the list assignment, because
                    // FinalizeOnlineDeposit later reads CustomerPaymentID from this object.
                    paymentCustomerData = loadedData;

                    // Going through the property setter also selects the first saved method.
                    SaveAccountList = new ObservableCollection<CustomerPaymentMethods>(paymentCustomerData.dt_Data);

                }));
            }
        }


        private Command _PaymentTGR;
        /// <summary>
        /// 0 means card and 1 means bank. It is set only by the three toggle commands, and
        /// FinalizeOnlineDeposit passes it to the token methods to choose which fields go to the
        /// gateway.
        /// </summary>
        int accountType = 0;
        /// <summary>
        /// Switches the form to card mode and sets the images, both flags and accountType together
        /// so that they stay consistent.
        /// </summary>
        public Command PaymentTGR
        {
            get
            {
                return _PaymentTGR ?? (_PaymentTGR = new Command(() =>
                {
                    PaymentImage = "payment_selected";
                    BankImage = "account_unselected";
                    ChipImage = "chip";
                    CreditCardIsSelected = true;
                    BankIsSelected = false;
                    accountType = 0;

                }));
            }
        }

        private Command _BankTGR;
        /// <summary>
        /// The mirror of PaymentTGR: switches to bank mode and sets accountType to 1.
        /// </summary>
        public Command BankTGR
        {
            get
            {
                return _BankTGR ?? (_BankTGR = new Command(() =>
                {
                    PaymentImage = "payment_unselected";
                    BankImage = "account_selected";
                    ChipImage = "chipbank";
                    CreditCardIsSelected = false;
                    BankIsSelected = true;
                    accountType = 1;

                }));
            }
        }

        private Command _SlidderTGR;
        /// <summary>
        /// Flips between the two modes, using CreditCardIsSelected as the current state. Each
        /// branch writes the same set of values as BankTGR or PaymentTGR.
        /// </summary>
        public Command SlidderTGR
        {
            get
            {
                return _SlidderTGR ?? (_SlidderTGR = new Command(() =>
                {
                    if (CreditCardIsSelected)
                    {
                        PaymentImage = "payment_unselected";
                        BankImage = "account_selected";
                        ChipImage = "chipbank";
                        CreditCardIsSelected = false;
                        BankIsSelected = true;
                        accountType = 1;
                    }
                    else
                    {
                        PaymentImage = "payment_selected";
                        BankImage = "account_unselected";
                        ChipImage = "chip";
                        CreditCardIsSelected = true;
                        BankIsSelected = false;
                        accountType = 0;
                    }
                }));
            }
        }

        private Command _CancelCommand;
        /// <summary>
        /// Closes the modal page without submitting. It needs Navigation to have been assigned.
        /// </summary>
        public Command CancelCommand
        {
            get
            {
                return _CancelCommand ?? (_CancelCommand = new Command(async () =>
                {
                    await Navigation.PopModalAsync();

                }));
            }
        }



        /// <summary>
        /// Builds the expiry-year picker and resets the selection to the placeholder. Calling it
        /// again replaces both the list and the selection.
        /// </summary>
        public void GetYear()
        {

            try
            {
                ObservableCollection<Values> liExpYearValues = new ObservableCollection<Values>();
                // The placeholder at index 0 has Value "0", and nothing in VerifyInput rejects it,
                // so an unselected year is sent as "0".
                liExpYearValues.Add(new Values { Name = "Exp Year", Value = "0" });
                liExpYearValues.Add(new Values { Name = "2020", Value = "2020" });
                liExpYearValues.Add(new Values { Name = "2021", Value = "2021" });
                liExpYearValues.Add(new Values { Name = "2022", Value = "2022" });
                liExpYearValues.Add(new Values { Name = "2023", Value = "2023" });
                liExpYearValues.Add(new Values { Name = "2024", Value = "2024" });
                liExpYearValues.Add(new Values { Name = "2025", Value = "2025" });
                liExpYearValues.Add(new Values { Name = "2026", Value = "2026" });
                liExpYearValues.Add(new Values { Name = "2027", Value = "2027" });
                liExpYearValues.Add(new Values { Name = "2028", Value = "2028" });
                liExpYearValues.Add(new Values { Name = "2029", Value = "2029" });
                liExpYearValues.Add(new Values { Name = "2030", Value = "2030" });
                liExpYearValues.Add(new Values { Name = "2031", Value = "2031" });
                liExpYearValues.Add(new Values { Name = "2032", Value = "2032" });
                liExpYearValues.Add(new Values { Name = "2033", Value = "2033" });
                liExpYearValues.Add(new Values { Name = "2034", Value = "2034" });
                liExpYearValues.Add(new Values { Name = "2035", Value = "2035" });
                liExpYearValues.Add(new Values { Name = "2036", Value = "2036" });
                liExpYearValues.Add(new Values { Name = "2037", Value = "2037" });
                liExpYearValues.Add(new Values { Name = "2038", Value = "2038" });
                liExpYearValues.Add(new Values { Name = "2039", Value = "2039" });
                liExpYearValues.Add(new Values { Name = "2040", Value = "2040" });
                liExpYearValues.Add(new Values { Name = "2041", Value = "2041" });
                ExpYearList = liExpYearValues;
                // Selecting after assigning the list lets a bound picker find the selected item
                // within its items source.
                SelectedExpYear = liExpYearValues[0];
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Builds the month picker. Name is the text shown, and Value is the zero-padded month
        /// number sent to the gateway.
        /// </summary>
        public void GetMonth()
        {
            try
            {
                ObservableCollection<Values> liExpMonthValues = new ObservableCollection<Values>();
                liExpMonthValues.Add(new Values { Name = "Exp Month", Value = "0" });
                // Month values keep a leading zero ("01" rather than "1") because they are sent
                // unchanged as card_exp_month.
                liExpMonthValues.Add(new Values { Name = "January", Value = "01" });
                liExpMonthValues.Add(new Values { Name = "February", Value = "02" });
                liExpMonthValues.Add(new Values { Name = "March", Value = "03" });
                liExpMonthValues.Add(new Values { Name = "April", Value = "04" });
                liExpMonthValues.Add(new Values { Name = "May", Value = "05" });
                liExpMonthValues.Add(new Values { Name = "June", Value = "06" });
                liExpMonthValues.Add(new Values { Name = "July", Value = "07" });
                liExpMonthValues.Add(new Values { Name = "August", Value = "08" });
                liExpMonthValues.Add(new Values { Name = "September", Value = "09" });
                liExpMonthValues.Add(new Values { Name = "October", Value = "10" });
                liExpMonthValues.Add(new Values { Name = "November", Value = "11" });
                liExpMonthValues.Add(new Values { Name = "December", Value = "12" });

                ExpMonthList = liExpMonthValues;
                SelectedExpMonth = liExpMonthValues[0];
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Fills the bank account-type picker with Checking selected. It also picks the first lunch
        /// account, which triggers the first SetPaymentValues run.
        /// </summary>
        public void AccountType()
        {
            try
            {
                ObservableCollection<Values> liAccountValues = new ObservableCollection<Values>();
                liAccountValues.Add(new Values { Name = "Checking", Value = "checking" });
                liAccountValues.Add(new Values { Name = "Savings", Value = "savings" });

                AccountTypeList = liAccountValues;
                SelectedAccountType = liAccountValues[0];
                // This throws when SaveList is empty. The catch below then swallows it, after the
                // account-type list has already been set.
                SelectedAccount = SaveList[0];

            }
            catch (Exception ex)
            {

            }
        }

        private Command _Submitommand;
        /// <summary>
        /// Created once, on first access. Each run awaits the whole submit sequence.
        /// </summary>
        public Command SubmitCommand
        {
            get
            {
                return _Submitommand ?? (_Submitommand = new Command(async () =>
                {
                    await SubmitPayment();

                }));
            }
        }

        /// <summary>
        /// Checks run in this order: a saved-method selection, the required fields, then the amount
        /// range. Only after they pass does it mark the view busy, show the loader and run
        /// FinalizeOnlineDeposit. The finally block runs on every exit from the try, including the
        /// early validation returns, so the loader is hidden and IsBusy cleared each time.
        /// </summary>
        private async Task SubmitPayment()
        {
            string sendResult = string.Empty;
            try
            {
                // SelectedSaveAccount itself is never null because its setter swaps null for a new
                // object, so the check is on AccountData instead.
                if (SelectedSaveAccount.AccountData == null)
                {
                    await UserDialogs.Instance.AlertAsync("Please select an account.");
                    return;
                }


                // VerifyInput may require card or bank fields as well as names, even though the
                // alert mentions only the names.
                if (!VerifyInput())
                {
                    await UserDialogs.Instance.AlertAsync("Please enter a first and last name.");
                    return;
                }

                // GetDepositAmount shows its own alert when it fails, so this step returns without
                // a further message.
                if (!GetDepositAmount())
                    return;
                // Returns when a submit is already marked busy. The check sits after validation,
                // so the field checks still run on a repeated tap.
                if (IsBusy)
                    return;
                IsBusy = true;
                UserDialogs.Instance.ShowLoading();

                // "OK" here means only that ValidateDeposit passed and no exception escaped. The
                // charge outcome comes back through CreateAndChargeTokenmessage instead.
                sendResult = await FinalizeOnlineDeposit();
                // This flag is set to true only by a successful token charge or a successful
                // customer charge. It stays false after a failed charge, and in that case neither
                // the success message nor the failure message is shown here.
                if (CreateAndChargeTokenmessage == true)
                {
                    if (sendResult.Equals("OK"))
                    {

                        await UserDialogs.Instance.AlertAsync("Thank you. Your payment was successful.", "Alert", "OK");
                        // The modal is closed first, and then the entry fields are cleared, so the
                        // sensitive card and bank values do not remain in this view model.
                        await Navigation.PopModalAsync();
                        CreditCardNumber = string.Empty;
                        SecureCode = string.Empty;
                        FirstName = string.Empty;
                        LastName = string.Empty;
                        BankAccountNumber = string.Empty;
                        BankRountingNumber = string.Empty;
                        Email = string.Empty;
                    }
                    else
                    {
                        await UserDialogs.Instance.AlertAsync("Your payment was unsuccessful. Please try again.", "Alert", "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                return;
            }
            finally
            {
                IsBusy = false;
                UserDialogs.Instance.HideLoading();
                // Also pops the underlying navigation page whenever FinalizeOnlineDeposit returned
                // "OK".
                if (sendResult.Equals("OK"))
                {
                    await Navigation.PopAsync();
                }
            }
            IsBusy = false;
        }


        /// <summary>
        /// Names are always required. Card number and CSC, or bank account and routing number, are
        /// also required only when the new-account entry is visible for that mode. Any other
        /// combination falls through to the names-only check.
        /// </summary>
        private bool VerifyInput()
        {
            if (CreditCardIsSelected && IsVisbleAddNewAcc)
            {

                return
                    !string.IsNullOrEmpty(FirstName)
                    && !string.IsNullOrEmpty(LastName)
                    && !string.IsNullOrEmpty(CreditCardNumber) && !string.IsNullOrEmpty(SecureCode);
            }

            else if (BankIsSelected && IsVisbleAddNewAcc)
            {
                return
                    !string.IsNullOrEmpty(FirstName)
                    && !string.IsNullOrEmpty(LastName) && !string.IsNullOrEmpty(BankAccountNumber) && !string.IsNullOrEmpty(BankRountingNumber);
            }

            else
            {
                // Covers a saved method, and also the case where neither mode flag matches the
                // new-account entry.
                return
                    !string.IsNullOrEmpty(FirstName)
                    && !string.IsNullOrEmpty(LastName);
            }
        }


        /// <summary>
        /// Checks that DepositAmount lies within the selected lunch account's limits, inclusive at
        /// both ends. The limits are stored in cents: with MinDepositAmount 500 and
        /// MaxDepositAmount 50000 the range is $5.00 to $500.00, so "4.99" is rejected and "5"
        /// passes.
        /// </summary>
        private bool GetDepositAmount()
        {
            try
            {
                // A null string converts to 0, which then fails any positive minimum. Non-numeric
                // text throws and is reported by the catch below.
                var depAmount = System.Convert.ToDouble(DepositAmount);
                var maxDepAmount = System.Convert.ToDouble(SelectedAccount.MaxDepositAmount) / 100;
                var minDepAmount = System.Convert.ToDouble(SelectedAccount.MinDepositAmount) / 100;

                if (depAmount < minDepAmount || depAmount > maxDepAmount)
                {
                    // The "F" fixed-point format shows each limit with the culture's default
                    // decimal places, for example 5.00.
                    UserDialogs.Instance.Alert(" Please enter a payment amount between $" + minDepAmount.ToString("F") + " and $" + maxDepAmount.ToString("F"), "Error", "OK");
                    return false;
                }
                else { return true; }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Alert("Please enter a valid payment amount.", "Error", "OK");
                return false;
            }
        }

        /// <summary>
        /// Routes the payment. Without a stored customer ID it first creates a customer and stores
        /// the new ID. After that, a saved method ID other than "0" is charged directly; otherwise
        /// the new details are tokenized and either saved to the customer and charged (checkbox on)
        /// or charged once. It returns "OK" once the route has been followed and "Error" when
        /// validation fails or an exception escapes.
        /// </summary>
        public async Task<string> FinalizeOnlineDeposit()
        {
            try
            {
                // These values are captured up front so that the whole route uses the selections
                // that were in place when the submit started.
                string savedAccID = SelectedSaveAccount.PaymentMethodID;
                bool saveAccount = chechboxSaveAccount;
                int theAccountType = accountType;
                // ValidateDeposit shows its own alert when it returns false.
                if (ValidateDeposit())
                {
                    string hdn_CustomerPaymentID = paymentCustomerData.CustomerPaymentID;
                    //create new customer and token
                    if (hdn_CustomerPaymentID == "")
                    {
                        // CreateNewCustomer returns null for a failed request or status, and in
                        // that case none of the branches below runs.
                        ReturnCustomerClass rnCust = await CreateNewCustomer();
                        if (rnCust != null)
                            if (rnCust.statusCode == "OK")// Create new customer passed
                            {
                                string theCustomerID = rnCust.customerID;
                                // Writing the new ID into the shared data makes ChargeCustomer,
                                // which reads paymentCustomerData.CustomerPaymentID, charge this
                                // customer. It also lets a later submit skip customer creation.
                                paymentCustomerData.CustomerPaymentID = theCustomerID;
                                // "0" is the saved-method ID that stands for entering a new
                                // payment method.
                                if (savedAccID != "0")
                                {
                                    await ChargeCustomer(savedAccID);
                                }
                                else
                                {
                                    //create new Token and update customer has the option to save the account
                                    if (saveAccount)
                                    {
                                        // Creates a token and attaches it to the customer as a
                                        // saved method, then charges that method through
                                        // UpdateCustomer and ChargeCustomer.
                                        await UpdateCustomerToken(theCustomerID, theAccountType);
                                    }
                                    else
                                    {
                                        // Creates a one-off token from the entered details and
                                        // charges it directly, without saving it to the customer.
                                        await CreateAndChargeToken(accountType);
                                    }
                                }
                            }
                            else // Create new customer failed
                            {
                                string theErrorReturn = "Unable to process transactions error:"
                                                       + rnCust.statusCode + "\n"
                                                       + rnCust.message;

                                UserDialogs.Instance.Alert("Alert", theErrorReturn, "OK");
                            }
                    }
                    else // customer exist
                    {
                        // For an existing customer an empty saved-method ID is also treated as a
                        // new method.
                        if (savedAccID != "0" && !string.IsNullOrEmpty(savedAccID))
                        {
                            await ChargeCustomer(savedAccID);
                        }
                        else
                        {
                            //create new Token and update customer has the option to save the account
                            if (saveAccount)
                            {
                                await UpdateCustomerToken(hdn_CustomerPaymentID, theAccountType);
                            }
                            else
                            {
                                await CreateAndChargeToken(accountType);
                            }
                        }
                    }
                    // This is reached after any route has run, whether the charge it made
                    // succeeded or not.
                    return "OK";
                }
                else
                    return "Error";

            }
            catch (Exception ex)
            {
                return "Error";
            }
        }

        /// <summary>
        /// Recomputes ConvenienceFee and TotalChargeAmount from DepositAmount and the selected
        /// account's fee settings, which are stored as hundredths. With ConvenienceFeePecent 300
        /// and ConvenienceFeeFlat 150 the fee is 3% plus $1.50, and an amount of 20 gives 20 × 0.03
        /// + 20 + 1.5 = 22.10. If the amount cannot be parsed, or the account is null, the
        /// exception is swallowed and both display values keep their previous text.
        /// </summary>
        private void SetPaymentValues()
        {
            try
            {
                double fee, minDepAmount, maxDepAmount;
                double amt = 0;
                // An empty entry counts as zero, so the fee text still appears before any amount
                // has been typed.
                if (!string.IsNullOrEmpty(DepositAmount))
                {
                    amt = System.Convert.ToDouble(DepositAmount);
                }
                else amt = 0;

                var public_key = SelectedAccount.public_key;
                // The minimum and maximum are computed here but are only enforced by
                // GetDepositAmount.
                minDepAmount = System.Convert.ToDouble(SelectedAccount.MinDepositAmount) / 100;
                maxDepAmount = System.Convert.ToDouble(SelectedAccount.MaxDepositAmount) / 100;
                // Converting twice: dividing by 100 gives the percent figure shown to the user
                // (300 becomes "3"), and dividing by 100 again below gives the multiplier 0.03.
                var conveniencePercent = (System.Convert.ToDouble(SelectedAccount.ConvenienceFeePecent) / 100).ToString();
                double feePercent = double.Parse(conveniencePercent) / 100;
                var conFlatFee = (System.Convert.ToDouble(SelectedAccount.ConvenienceFeeFlat) / 100).ToString();
                double feeFlatFee = double.Parse(conFlatFee);

                // The text lists only the parts that are non-zero: "3%", "$1.50" or "3% + $1.50".
                // When there is no fee at all, only the prefix remains.
                string convString = "";
                if (feePercent > 0)
                    convString += System.Convert.ToDouble(conveniencePercent).ToString() + "%";
                if (feePercent > 0 && feeFlatFee > 0)
                    convString += " + ";
                if (feeFlatFee > 0)
                    convString += string.Format("${0:f2}", System.Convert.ToDouble(conFlatFee));
                ConvenienceFee = "Includes Convenience Fees: " + convString;

                // Despite its name, fee holds the full total: the amount, plus the percentage of
                // it, plus the flat fee.
                fee = amt * (feePercent) + amt + feeFlatFee;

                // Shows "0.00" for an empty entry rather than the flat fee alone that the formula
                // would give for an amount of zero.
                if (string.IsNullOrEmpty(DepositAmount))
                {
                    TotalChargeAmount = "0.00";
                }
                else
                    TotalChargeAmount = fee.ToString("0.00");
            } //End Try
            catch (Exception ex)
            {

            } //End Catch
        }

        /// <summary>
        /// Asks the server to create a payment customer with no payment method attached. The result
        /// is returned only when it has a status code that RESTModel.CheckStatus accepts;
        /// otherwise, and on any exception, it returns null.
        /// </summary>
        private async Task<ReturnCustomerClass> CreateNewCustomer()

        {
            try
            {
                string famrefnum = App.pFamRefNum.ToString();
                string firstname = this.FirstName;
                string lastname = this.LastName;
                string theEmail = this.Email;
                // Payment type "0" marks the request as a lunch payment, which matches the comment
                // in ChargeCustomer.
                string onlinePaymentType = 0.ToString();

                var values = new List<KeyValuePair<string, string>>();
                values.Add(new KeyValuePair<string, string>("famRefNum", famrefnum));
                values.Add(new KeyValuePair<string, string>("first_name", firstname));
                values.Add(new KeyValuePair<string, string>("last_name", lastname));
                values.Add(new KeyValuePair<string, string>("email", theEmail));
                values.Add(new KeyValuePair<string, string>("onlinePaymentType", onlinePaymentType));

                // Resolved through the Xamarin.Forms DependencyService, as every REST call in this
                // class is.
                RESTModel rest = DependencyService.Resolve<RESTModel>();
                ReturnCustomerClass RetClass = await rest.GetJSON<ReturnCustomerClass>("CreateCustomerNoToken", values);

                if (RetClass.statusCode != null && rest.CheckStatus(RetClass.statusCode))
                {
                    return RetClass;
                }

                return null;
            }

            catch (Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// Fetches this family's payment customer and saved methods for lunch payments. The result
        /// is returned only when its status passes CheckStatus; a rejected status, a null response
        /// or any exception gives null.
        /// </summary>
        private async Task<PaymentCustomerData> LoadCustomerPaymentData()
        {
            try
            {
                string famrefnum = App.pFamRefNum.ToString();

                var values = new List<KeyValuePair<string, string>>();
                values.Add(new KeyValuePair<string, string>("famRefNum", famrefnum));
                values.Add(new KeyValuePair<string, string>("paymentType", System.Convert.ToString(0)));

                RESTModel rest = DependencyService.Resolve<RESTModel>();
                PaymentCustomerData RetClass = await rest.GetJSON<PaymentCustomerData>("LoadCustomerPaymentData", values);
                // A missing status code is replaced with "Error", so CheckStatus always receives a
                // string.
                string status = "Error";
                if (RetClass.statusCode != null)
                    status = RetClass.statusCode.ToString();

                if (rest.CheckStatus(status))
                {
                    return RetClass;
                }

                return null;
            }

            catch (Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// Success flag for the charge that a submit makes. It is written only by
        /// CreateAndChargeToken and ChargeCustomer and read by SubmitPayment after
        /// FinalizeOnlineDeposit returns.
        /// </summary>
        private bool CreateAndChargeTokenmessage = false;
        /// <summary>
        /// Sends the entered card or bank details to the payment gateway's token endpoint from
        /// Helpers.Settings, then charges the returned token through ChargeToken. The parameter, 0
        /// for card and anything else for bank, chooses the field set. A gateway error shows its
        /// first message and clears the flag. The return value and the flag both carry the charge
        /// result.
        /// </summary>
        private async Task<bool> CreateAndChargeToken(int accountType)
        {
            try
            {
                var returnValue = false;

                var public_key = SelectedAccount.public_key;
                var depositAmount = DepositAmount;
                string first_name = this.FirstName;
                string last_name = this.LastName;
                // Card tokens take one owner-name field, so the first and last names are joined
                // with a space.
                string holderName = first_name + " " + last_name;
                var creditCardNumber = CreditCardNumber;
                var expMonth = SelectedExpMonth.Value.ToString();
                var expYear = SelectedExpYear.Value.ToString();
                var csc = SecureCode;
                var bankAccountNumber = BankAccountNumber;
                var bankRountingNumber = BankRountingNumber;
                // "checking" or "savings", from the account-type picker.
                var accountType2 = SelectedAccountType.Value.ToString();
                var theEmail = Email;

                // CREATE TOKEN
                // send payment token to payment spring
                if (accountType == 0)
                {
                    Dictionary<string, string> credcardValues = new Dictionary<string, string>();
                    credcardValues.Add("public_api_key", public_key);
                    credcardValues.Add("card_number", creditCardNumber);
                    credcardValues.Add("csc", csc);
                    credcardValues.Add("card_exp_month", expMonth);
                    credcardValues.Add("card_exp_year", expYear);
                    credcardValues.Add("card_owner_name", holderName);

                    RESTModel rest = DependencyService.Resolve<RESTModel>();

                    Token token = await rest.SendJSON<Token>(Helpers.Settings.PaymentGatewayUrlToken, credcardValues);
                    // The response reports failure through a non-null errors list, and only the
                    // first entry is shown.
                    if (token.errors != null)
                    {
                        var code = token.errors[0].code;
                        var errorMessage = token.errors[0].message; ;
                        CreateAndChargeTokenmessage = false;
                        UserDialogs.Instance.Alert("Sorry, there has been a payment error:", errorMessage, "OK");
                    }
                    else
                    {
                        // Only a token that was created is charged, and the charge result becomes
                        // the flag that SubmitPayment reads.
                        returnValue = await ChargeToken(token.id);
                        CreateAndChargeTokenmessage = returnValue;
                    }

                }
                else //Bank Account
                {
                    // Bank tokens send the holder's first and last names separately, along with
                    // the account type, instead of a card owner name.
                    Dictionary<string, string> values = new Dictionary<string, string>();
                    values.Add("public_api_key", public_key);
                    values.Add("token_type", "bank_account");
                    values.Add("bank_account_number", bankAccountNumber);
                    values.Add("bank_routing_number", bankRountingNumber);
                    values.Add("bank_account_holder_first_name", first_name);
                    values.Add("bank_account_holder_last_name", last_name);
                    values.Add("bank_account_type", accountType2);

                    RESTModel rest = DependencyService.Resolve<RESTModel>();

                    Token token = await rest.SendJSON<Token>(Helpers.Settings.PaymentGatewayUrlToken, values);
                    if (token.errors != null)
                    {
                        var code = token.errors[0].code;
                        var errorMessage = token.errors[0].message;
                        CreateAndChargeTokenmessage = false;
                        UserDialogs.Instance.Alert("Sorry, there has been a payment error:", errorMessage, "OK");
                    }
                    else
                    {
                        returnValue = await ChargeToken(token.id);
                        CreateAndChargeTokenmessage = returnValue;
                    }
                }

                return returnValue;
            }
            catch (Exception ex)
            {
                return false;
            }




        }

        /// <summary>
        /// Charges a one-off token through the server's ChargeToken endpoint. It sends
        /// charge_amount, which includes fees, separately from deposit_amount, and shows the
        /// server's message. It returns true only for status "OK" and false for any other status or
        /// an exception.
        /// </summary>
        private async Task<bool> ChargeToken(string paymentToken)
        {
            try
            {
                var returnValue = false;

                var depositAmount = DepositAmount;
                double a = System.Convert.ToDouble(depositAmount);
                double depositAmt1 = a;
                // Same fee arithmetic as SetPaymentValues: with a fee percent of 300, a flat fee
                // of 150 and a deposit of 20, the charge is 22.1. It is sent as an unrounded
                // double string, while the screen shows it rounded to two places.
                var feepercent = (System.Convert.ToDouble(SelectedAccount.ConvenienceFeePecent) / 100).ToString();
                double feePercent = double.Parse(feepercent) / 100;
                var conFlatFee = (System.Convert.ToDouble(SelectedAccount.ConvenienceFeeFlat) / 100).ToString();
                double feeFlatFee = double.Parse(conFlatFee);
                // With no fees at all, the charge amount stays equal to the deposit.
                if (feePercent > 0 || feeFlatFee > 0)
                    a = depositAmt1 * (feePercent) + depositAmt1 + feeFlatFee;

                string famrefnum = App.pFamRefNum.ToString();
                string firstname = this.FirstName;
                string lastname = this.LastName;
                string theEmail = this.Email;
                string onlinePaymentType = 0.ToString();
                // Read as part of the lunch account's data, though this request does not send it.
                bool isStudentAccount = System.Convert.ToBoolean(SelectedAccount.IsStudentAccount);
                string stuRefNum = SelectedAccount.StuRefNum;
                string theFeeTypeName = "";
                string theFeeTypeItems = "";
                var values = new List<KeyValuePair<string, string>>();

                values.Add(new KeyValuePair<string, string>("token", paymentToken));
                values.Add(new KeyValuePair<string, string>("charge_amount", a.ToString()));
                values.Add(new KeyValuePair<string, string>("deposit_amount", depositAmt1.ToString()));
                values.Add(new KeyValuePair<string, string>("email", theEmail.ToString()));
                values.Add(new KeyValuePair<string, string>("onlinePaymentType", onlinePaymentType));
                values.Add(new KeyValuePair<string, string>("famRefNum", famrefnum));
                values.Add(new KeyValuePair<string, string>("stuRefNum", stuRefNum));
                values.Add(new KeyValuePair<string, string>("familyName", App.familyName));
                values.Add(new KeyValuePair<string, string>("feeItems", theFeeTypeItems));
                values.Add(new KeyValuePair<string, string>("fee_Payment_type", theFeeTypeName));



                RESTModel rest = DependencyService.Resolve<RESTModel>();
                ChargeReturnObject theReturnResult = await rest.GetJSON<ChargeReturnObject>("ChargeToken", values);

                if (theReturnResult.statusCode == "OK")
                {
                    // Any "<br>" tags in the server message are removed before it is shown in a
                    // plain alert.
                    var message = theReturnResult.message.ToString().Replace("<br>", "");

                    UserDialogs.Instance.Alert("Thank you. Your payment was successful:", message, "OK");
                    returnValue = true;
                }
                else
                {
                    UserDialogs.Instance.Alert("Payment Error", "Sorry, there has been a payment error: " + theReturnResult.statusCode + "\n" + theReturnResult.message, "OK");
                }

                return returnValue;
            }
            catch (Exception ex)
            {
                return false;
            }


        }

        /// <summary>
        /// Tokenizes the entered card or bank details just as CreateAndChargeToken does. It then
        /// hands the token to UpdateCustomer to save it on the given customer and charge it. A
        /// token error is alerted and the method returns false without touching
        /// CreateAndChargeTokenmessage.
        /// </summary>
        private async Task<bool> UpdateCustomerToken(string hdn_CustomerPaymentToken, int accountType)
        {
            try
            {
                var returnValue = false;

                var public_key = SelectedAccount.public_key;
                var depositAmount = DepositAmount;
                string first_name = this.FirstName;
                string last_name = this.LastName;
                string holderName = first_name + " " + last_name;
                var creditCardNumber = CreditCardNumber;
                var expMonth = SelectedExpMonth.Value.ToString();
                var expYear = SelectedExpYear.Value.ToString();
                var csc = SecureCode;
                var bankAccountNumber = BankAccountNumber;
                var bankRountingNumber = BankRountingNumber;
                var accountType2 = SelectedAccountType.Value.ToString();
                var theEmail = Email;




                // 0 selects the card fields; any other value sends bank details.
                if (accountType == 0)
                {
                    Dictionary<string, string> credcardValues = new Dictionary<string, string>();
                    credcardValues.Add("public_api_key", public_key);
                    credcardValues.Add("card_number", creditCardNumber);
                    credcardValues.Add("csc", csc);
                    credcardValues.Add("card_exp_month", expMonth);
                    credcardValues.Add("card_exp_year", expYear);
                    credcardValues.Add("card_owner_name", holderName);

                    RESTModel rest = DependencyService.Resolve<RESTModel>();
                    Token token = await rest.SendJSON<Token>(Helpers.Settings.PaymentGatewayUrlToken, credcardValues);

                    if (token.errors != null)
                    {
                        var code = token.errors[0].code;
                        var errorMessage = token.errors[0].message;
                        await UserDialogs.Instance.AlertAsync("Sorry, there has been a payment error:", errorMessage, "OK");
                    }
                    else
                    {
                        // The first argument is the customer ID even though the parameter name
                        // mentions a token.
                        returnValue = await UpdateCustomer(hdn_CustomerPaymentToken, token.id, accountType);
                    }
                }
                else // Bank account
                {

                    Dictionary<string, string> values = new Dictionary<string, string>();
                    values.Add("public_api_key", public_key);
                    values.Add("token_type", "bank_account");
                    values.Add("bank_account_number", bankAccountNumber);
                    values.Add("bank_routing_number", bankRountingNumber);
                    values.Add("bank_account_holder_first_name", first_name);
                    values.Add("bank_account_holder_last_name", last_name);
                    values.Add("bank_account_type", accountType2);

                    RESTModel rest = DependencyService.Resolve<RESTModel>();
                    Token token = await rest.SendJSON<Token>(Helpers.Settings.PaymentGatewayUrlToken, values);

                    if (token.errors != null)

                    {
                        var code = token.errors[0].code;
                        var errorMessage = token.errors[0].message;
                        await UserDialogs.Instance.AlertAsync("Sorry, there has been a payment error:", errorMessage, "OK");
                    }
                    else
                    {
                        returnValue = await UpdateCustomer(hdn_CustomerPaymentToken, token.id, accountType);
                    }

                }

                return returnValue;
            }
            catch (Exception ex)
            {
                return false;
            }

        }

        /// <summary>
        /// Attaches the token to the customer as a saved method of the matching type. On status
        /// "OK" it charges the method ID the server returns; otherwise it shows the error and
        /// returns false.
        /// </summary>
        private async Task<bool> UpdateCustomer(string hdn_CustomerPaymentToken, string token, int accountType)
        {
            try
            {
                var returnValue = false;
                string famrefnum = App.pFamRefNum.ToString();
                string firstname = this.FirstName;
                string lastname = this.LastName;
                string theEmail = this.Email;
                string onlinePaymentType = 0.ToString();
                // The type sent follows the integer flag: 0 means credit_card and any other value
                // bank_account.
                string method_type = "credit_card";
                if (accountType != 0)
                    method_type = "bank_account";

                var values = new List<KeyValuePair<string, string>>();
                values.Add(new KeyValuePair<string, string>("customerID", hdn_CustomerPaymentToken));
                values.Add(new KeyValuePair<string, string>("token", token));
                values.Add(new KeyValuePair<string, string>("method_type", method_type));
                values.Add(new KeyValuePair<string, string>("onlinePaymentType", onlinePaymentType));

                RESTModel rest = DependencyService.Resolve<RESTModel>();
                ReturnUpdatedPaymentClass RetClass = await rest.GetJSON<ReturnUpdatedPaymentClass>("UpdateCustomer", values);
                if (RetClass.statusCode == "OK")
                {
                    // The charge uses the method ID just created, not the saved-method selection
                    // on screen.
                    returnValue = await ChargeCustomer(RetClass.method_id);
                }
                else
                {
                    await UserDialogs.Instance.AlertAsync("Payment Error", "Sorry, there has been a payment error:" + RetClass.statusCode + "\n" + RetClass.message, "OK");
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Charges a saved payment method on the customer stored in paymentCustomerData, using the
        /// same total-with-fees arithmetic as ChargeToken. It records success or failure in
        /// CreateAndChargeTokenmessage and in the return value, and shows the server's message
        /// either way.
        /// </summary>
        private async Task<bool> ChargeCustomer(string method_id)
        {
            try
            {
                bool returnValue = false;

                var depositAmount = DepositAmount;
                double a = System.Convert.ToDouble(depositAmount);
                double depositAmt1 = a;
                var feepercent = (System.Convert.ToDouble(SelectedAccount.ConvenienceFeePecent) / 100).ToString();
                double feePercent = double.Parse(feepercent) / 100;
                var conFlatFee = (System.Convert.ToDouble(SelectedAccount.ConvenienceFeeFlat) / 100).ToString();
                double feeFlatFee = double.Parse(conFlatFee);
                // Example: a deposit of 20 with a 300 percent field and a 150 flat field is
                // charged as 20 × 0.03 + 20 + 1.5.
                if (feePercent > 0 || feeFlatFee > 0)
                    a = depositAmt1 * (feePercent) + depositAmt1 + feeFlatFee;
                string famrefnum = App.pFamRefNum.ToString();
                string firstname = this.FirstName;
                string lastname = this.LastName;
                string theEmail = this.Email;
                string onlinePaymentType = 0.ToString();

                string theFeeTypeName = "";
                string theFeeTypeItems = "";
                // onlinePaymentType is always "0" here, so this branch always runs and the fee
                // fields go out as empty strings.
                if (onlinePaymentType == "0") // Lunch Payment
                {
                    theFeeTypeItems = "";
                    theFeeTypeName = "";
                }

                var values = new List<KeyValuePair<string, string>>();

                // The customer ID comes from the customer data, which also holds a customer
                // created during this submit.
                values.Add(new KeyValuePair<string, string>("customer_id", paymentCustomerData.CustomerPaymentID));
                values.Add(new KeyValuePair<string, string>("charge_amount", a.ToString()));
                values.Add(new KeyValuePair<string, string>("deposit_amount", depositAmt1.ToString()));
                values.Add(new KeyValuePair<string, string>("method_id", method_id.ToString()));
                values.Add(new KeyValuePair<string, string>("onlinePaymentType", onlinePaymentType));
                values.Add(new KeyValuePair<string, string>("famRefNum", famrefnum));
                values.Add(new KeyValuePair<string, string>("stuRefNum", SelectedAccount.StuRefNum));
                values.Add(new KeyValuePair<string, string>("familyName", App.familyName));
                values.Add(new KeyValuePair<string, string>("feeItems", theFeeTypeItems));
                values.Add(new KeyValuePair<string, string>("fee_Payment_type", theFeeTypeName));


                RESTModel rest = DependencyService.Resolve<RESTModel>();
                // Payment status comes only from statusCode "OK"; any other value counts as a
                // failure.
                ChargeReturnObject theReturnResult = await rest.GetJSON<ChargeReturnObject>("ChargeCustomer", values);
                if (theReturnResult.statusCode == "OK")
                {
                    returnValue = true;
                    string theTransactionId = theReturnResult.trasactionID;
                    var message = theReturnResult.message.ToString().Replace("<br>", "");
                    await UserDialogs.Instance.AlertAsync("Thank you. Your payment was successful:", message, "OK");
                    // Setting the flag here is what lets SubmitPayment show its final success
                    // message for both the saved-method and the save-and-charge routes.
                    CreateAndChargeTokenmessage = true;
                }
                else
                {
                    returnValue = false;
                    CreateAndChargeTokenmessage = false;
                    await UserDialogs.Instance.AlertAsync("Sorry, there has been a payment error:", theReturnResult.statusCode + "\n" +
                        theReturnResult.message, "OK");

                }

                return returnValue;
            }

            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Only applies when the new-method entry ("0") is selected. It then requires both names
        /// and an email that matches an address pattern, with matching limited to 250 ms. Saved
        /// methods pass without these checks. Each failure shows a specific alert before returning
        /// false.
        /// </summary>
        private bool ValidateDeposit()
        {
            try
            {
                if (SelectedSaveAccount.PaymentMethodID == "0")
                {
                    var firstname = FirstName;
                    var lastname = LastName;
                    if (string.IsNullOrEmpty(firstname))
                    {
                        UserDialogs.Instance.Alert("Error", "First Name is required.", "OK");
                        return false;
                    }
                    else if (string.IsNullOrEmpty(lastname))
                    {
                        UserDialogs.Instance.Alert("Error", "Last Name is required.", "OK");
                        return false;
                    }
                    var email = Email;
                    // An email is required for new methods, so an empty value gets the same alert
                    // as an invalid one.
                    if (!string.IsNullOrEmpty(email))
                    {
                        // IgnoreCase lets uppercase letters match the lowercase ranges in the
                        // pattern.
                        if (!System.Text.RegularExpressions.Regex.IsMatch(email, @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", System.Text.RegularExpressions.RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250)))
                        {
                            UserDialogs.Instance.Alert("Error", "Enter a valid email address.", "OK");
                            return false;
                        }
                        return true;
                    }
                    else
                    {
                        UserDialogs.Instance.Alert("Error", "Enter a valid email address.", "OK");
                        return false;
                    }
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                return true;
            }

        }
    }
}
