/*
 * Shows the selected student's lunch balance, the online deposit buttons and the school lunch
 * menu, all built in code in the constructor. Nothing is fetched when the view is built: an
 * "LoadLunchData" message from App runs LoadMainLunchData and then LoadLunchMenu. The two loaders
 * share the IsBusy flag and the waiting overlay. LoadMainLunchData gets rows through GetLunchData
 * and shows the family section or the student section. LoadLunchMenu reads building data and shows
 * a tappable link, an embedded PDF viewer or a "not available" notice. Either deposit button opens
 * a modal deposit page over the loaded rows.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WelviVan.Models;
using WelviVan.Helpers;
using WelviVan.Views;
using WelviVan.Style;

// For Image Caching
using FFImageLoading.Forms;

// For Popup Access
using Rg.Plugins.Popup.Services;

// For Opening URL
using Xamarin.Essentials;


namespace WelviVan.Views.MainApp.MainStudentPages.More.Lunch {
    /// <summary>
    /// Holds the loaded rows and building data between loads, so the deposit handlers and a later
    /// reload work on whatever the last successful call stored.
    /// </summary>
    public class MainLunchView : ContentView {
        // For REST
        readonly RESTModel REST;
        /// <summary>
        /// Shared by both loaders and both deposit handlers. Each of them pairs ShowLoading with
        /// HideLoading.
        /// </summary>
        WaitingOverlay waitingOverlay;
        /// <summary>
        /// True only while a loader awaits its network call. A loader that starts while it is true
        /// returns at once and leaves the view as it was.
        /// </summary>
        public bool IsBusy { get; private set; }

        // Layout
        Label lbl_FamilyBalanceData;
        /// <summary>
        /// Made visible by LoadMainLunchData only when the first row marks a family account;
        /// StudentLunchStack is hidden in that case.
        /// </summary>
        StackLayout FamilyLunchStack;
        Button btn_Deposit_FamilyLunch;

        Label lbl_StudentBalanceData;
        StackLayout StudentLunchStack;
        Button btn_Deposit_StudentLunch;

        /// <summary>
        /// Acts as the menu link. LoadLunchMenu replaces its tap recognizer on each URL load, so
        /// taps open only the latest address.
        /// </summary>
        Label lbl_ViewLunchMenu;
        WebView schoolLunchMenuWebView;

        // NoRecord View
        StackLayout NoRecordStack;

        // Data
        BuildingDataCommon MyBuildingData { get; set; }
        /// <summary>
        /// Null until GetLunchData returns rows, and set back to null when a later call returns
        /// none. The deposit handlers pass these rows to the deposit page.
        /// </summary>
        LunchModel[] TheLunchData { get; set; }

        /// <summary>
        /// The REST service is resolved once here. The constructor only builds the layout and
        /// subscribes to the load message.
        /// </summary>
        public MainLunchView() {
            waitingOverlay = new WaitingOverlay();
            REST = DependencyService.Get<RESTModel>();
            BackgroundColor = Styles.ZENRETIX_White;

            #region Layout : Lunch Page
            // Header
            BoxView lineBox_1 = new BoxView {
                // Line
                HeightRequest = 2,
                BackgroundColor = Styles.ZENRETIX_Black,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Label FundraiserTitle = new Label {
                Text = "Lunch",
                BackgroundColor = Styles.FamilyHeaderColor,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };


            #region Status : Family Lunch Balance
            // Lunch Status
            Label lbl_FamilyLunchBalance = new Label {
                // Balance Label
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                Text = "Family Lunch Balance:",
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };
            // Empty until LoadMainLunchData writes the formatted balance.
            lbl_FamilyBalanceData = new Label {
                // Balance Data
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                Text = "",
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };
            StackLayout lunchBalanceLabel = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Children = {
                    lbl_FamilyLunchBalance,     // Fee
                    lbl_FamilyBalanceData       // Amount
                }
            };

            btn_Deposit_FamilyLunch = new Button {
                Text = "Online Deposit (Family Account)",
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                BackgroundColor = Styles.FamilyButtonColor,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };
            // The Clicked handler disables this button. Only a later LoadMainLunchData that allows
            // online payment enables it again.
            btn_Deposit_FamilyLunch.Clicked += OpenFamilyLunchPayments;

            // The balance row, a divider line and the deposit button stack vertically, with 10
            // units of padding on the left and right.
            FamilyLunchStack = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(10, 0, 10, 0),
                Orientation = StackOrientation.Vertical,
                Children = {
                    lunchBalanceLabel,
                    new BoxView {
                        // Line
                        HeightRequest = 2,
                        BackgroundColor = Styles.ZENRETIX_Black,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    },
                    btn_Deposit_FamilyLunch
                }
            };
            #endregion


            #region Status : Student Balance
            // Lunch Status
            Label lbl_StudentLunchBalance = new Label {
                // Balance Label
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                Text = "Student Lunch Balance:",
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };
            lbl_StudentBalanceData = new Label {
                // Balance Data
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                Text = "",
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };
            StackLayout lunchBalanceLabel_Student = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Children = {
                    lbl_StudentLunchBalance,     // Fee
                    lbl_StudentBalanceData       // Amount
                }
            };

            btn_Deposit_StudentLunch = new Button {
                Text = "Online Deposit (Student Account)",
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                BackgroundColor = Styles.FamilyButtonColor,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };
            // This wiring matches the family button, but it targets the student section and the
            // student button.
            btn_Deposit_StudentLunch.Clicked += OpenStudentLunchPayments;

            StudentLunchStack = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(10, 0, 10, 0),
                Orientation = StackOrientation.Vertical,
                Children = {
                    lunchBalanceLabel_Student,
                    new BoxView {
                        // Line
                        HeightRequest = 2,
                        BackgroundColor = Styles.ZENRETIX_Black,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    },
                    btn_Deposit_StudentLunch
                }
            };
            #endregion


            #region Status : Lunch Menu
            // Lunch Menu Header
            Label lbl_LunchMenu = new Label {
                // Label
                Text = "School Menu",
                BackgroundColor = Styles.FamilyHeaderColor,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };
            
            lbl_ViewLunchMenu = new Label {
                // Button
                Text = "View Lunch Menu",
                TextColor = Styles.ZENRETIX_Blue,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            // The web view has no content-driven height, so these requests set the room it takes
            // inside the scrolling stack.
            schoolLunchMenuWebView = new WebView {
                // PDF
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1000,
                WidthRequest = 1000,
            };

            Label NoRecordLabel = new Label {
                // Label (NoRecordStack)
                Text = "Lunch Menu Not Available",
                BackgroundColor = Styles.ZENRETIX_White,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };
            NoRecordStack = new StackLayout {
                // Stack
                BackgroundColor = Styles.ZENRETIX_White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = {
                    NoRecordLabel,
                }
            };
            // Hidden at start. Only LoadLunchMenu decides whether the notice is shown.
            NoRecordStack.IsVisible = false;


            // After any LoadLunchMenu run, exactly one of the link label, the web view and
            // NoRecordStack is visible. Before the first run, the label and the web view both
            // show.
            StackLayout schoolMenuLabel = new StackLayout {
                // Stack
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(10, 0, 10, 0),
                Orientation = StackOrientation.Vertical,
                Children = {
                    lbl_LunchMenu,         // Header
                    lbl_ViewLunchMenu,     // Button
                    new BoxView {
                        // Line
                        HeightRequest = 2,
                        BackgroundColor = Styles.ZENRETIX_Black,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    },
                    schoolLunchMenuWebView,
                    NoRecordStack
                }
            };
            #endregion

            #endregion


            #region Functions (Subscribe To Observer)
            // Subscribe for Notification
            MessagingCenter.Subscribe<App>(this, "LoadLunchData",
                async (sender) => {
                    // The first await finishes, and its finally clears IsBusy, before
                    // LoadLunchMenu starts, so the menu load passes its busy check. A message that
                    // arrives while a load is still running makes both calls return early.
                    await LoadMainLunchData();
                    await LoadLunchMenu();
                });
            #endregion


            // Full Content View Layout
            StackLayout BaseLayout = new StackLayout {
                Children = {
                    FundraiserTitle,
                    lineBox_1,                  // Line
                    FamilyLunchStack,
                    StudentLunchStack,
                    schoolMenuLabel
                }
            };

            // Setup Full Page Content (Content)
            Content = new ScrollView {
                Content = BaseLayout
            };
        }

        /// <summary>
        /// Returns without touching the view if another load holds IsBusy. The visibility branches
        /// below run after the overlay is hidden.
        /// </summary>
        async Task LoadLunchMenu() {
            if (IsBusy) { return; }
            IsBusy = true;
            waitingOverlay.ShowLoading();
            try {
                // If this throws, the exception is only logged and MyBuildingData keeps what an
                // earlier load stored. On the first load that is null, which leads to the
                // not-available branch.
                MyBuildingData = await BuildingCommon.LoadStudentsBuildingData();
            } catch (Exception ex) {
                Console.WriteLine(ex);
            } finally {
                // Cleared here so LoadMainLunchData and later messages can run again, even if the
                // fetch failed.
                IsBusy = false;
                waitingOverlay.HideLoading();
            }

            if (MyBuildingData != null) {
                string FullUrl = "";
                // The flag is converted to a number and then to a bool: 1 or any other nonzero
                // value means the menu is a URL, and 0 means it is a stored file name.
                if (Convert.ToBoolean(Convert.ToInt32(MyBuildingData.IsLunchMenuURL))) {
                    // Data is stored as a URL
                    if (MyBuildingData.LunchMenu.Length > 0) {
                        // The stored text is used as the address unchanged.
                        FullUrl = MyBuildingData.LunchMenu;
                        // Enable Button Opening
                        this.lbl_ViewLunchMenu.GestureRecognizers.Clear();
                        // The command captures FullUrl from this load. A stored value that is not
                        // an absolute URI opens nothing.
                        this.lbl_ViewLunchMenu.GestureRecognizers.Add(new TapGestureRecognizer {
                            Command = new Command(() => { if (Uri.TryCreate(FullUrl, UriKind.Absolute, out var uri)) OpenBrowser(uri); })
                        });

                        // Link-only state: the embedded viewer and the notice are hidden.
                        schoolLunchMenuWebView.IsVisible = false;
                        lbl_ViewLunchMenu.IsVisible = true;
                        NoRecordStack.IsVisible = false;
                    } else {
                        // Data not stored
                        schoolLunchMenuWebView.IsVisible = false;
                        // A URL flag with an empty menu value falls back to the not-available
                        // notice.
                        lbl_ViewLunchMenu.IsVisible = false;
                        NoRecordStack.IsVisible = true;
                    }
                } else {
                    // Data stored a stored file (stored on Server) (i.e. 1234_56_00_Lunch_Price_List.pdf)
                    if (MyBuildingData.LunchMenu.Length > 0) {
                        FullUrl = "https://" + Helpers.Settings.SiteUrlToken.ToString() + "/ZENRETIX/mobileFiles/" + MyBuildingData.LunchMenu;
                        // PDF Hosting Site
                        string storedFileUrl = FullUrl;
                        // The Google Docs viewer renders the PDF in embedded mode. The file
                        // address is appended unencoded as the url query value.
                        string pdfHostingSite = "http://drive.google.com/viewerng/viewer?embedded=true&url=";
                        // iOS and Android set the same source. On any other platform no source is
                        // set, but the web view is still made visible below.
                        if (Device.RuntimePlatform == Device.iOS) {
                            schoolLunchMenuWebView.Source = new UrlWebViewSource {
                                Url = pdfHostingSite + storedFileUrl
                            };
                        } else if (Device.RuntimePlatform == Device.Android) {
                            schoolLunchMenuWebView.Source = new UrlWebViewSource {
                                Url = pdfHostingSite + storedFileUrl
                            };
                        }

                        // Embedded-viewer state: the link label and the notice are hidden.
                        schoolLunchMenuWebView.IsVisible = true;
                        lbl_ViewLunchMenu.IsVisible = false;
                        NoRecordStack.IsVisible = false;
                    } else {
                        // Data not stored
                        schoolLunchMenuWebView.IsVisible = false;
                        // A file flag with an empty file name shows the notice, the same as the
                        // URL branch.
                        lbl_ViewLunchMenu.IsVisible = false;
                        NoRecordStack.IsVisible = true;
                    }
                }
            } else {
                // Data not stored
                schoolLunchMenuWebView.IsVisible = false;
                // Null building data, from a failed or empty first load, shows only the notice.
                lbl_ViewLunchMenu.IsVisible = false;
                NoRecordStack.IsVisible = true;
            }
        }

        /// <summary>
        /// Opens the address with Xamarin.Essentials in the system-preferred browser, with the
        /// title hidden and the toolbar colors set. The returned task is not awaited, so this
        /// method returns before the browser opens.
        /// </summary>
        public void OpenBrowser(Uri uri) {
            // To Open Browser, Need to Use Essentials and not Forms WebView.

            Uri MyUri = uri;

            // The preferred colors are only requests; the platform browser may not use them.
            var browserOptions = new BrowserLaunchOptions {
                LaunchMode = BrowserLaunchMode.SystemPreferred,
                TitleMode = BrowserTitleMode.Hide,
                PreferredToolbarColor = System.Drawing.Color.AliceBlue,
                PreferredControlColor = System.Drawing.Color.Violet
            };

            // Open in Browser
            Xamarin.Essentials.Browser.OpenAsync(MyUri, browserOptions);
        }

        /// <summary>
        /// Reads the selected student through App.pStuIndex, so that index must be in range of
        /// App.pStudentsOfParent. It posts the student, building and family numbers as form fields
        /// to the LoadFamilyLunchData call.
        /// </summary>
        public async Task<LunchModel[]> GetLunchData() {
            string StuRefNum = App.pStudentsOfParent[App.pStuIndex].StuRefNum.ToString();
            string BuildingNum = App.pStudentsOfParent[App.pStuIndex].DbBuildingNumber.ToString();
            
            var formContent = new List<KeyValuePair<string, string>> {
                new KeyValuePair<string, string>("StuRefNum", StuRefNum),
                new KeyValuePair<string, string>("bldgNum", BuildingNum),
                new KeyValuePair<string, string>("FamRefNum", App.pFamRefNum)
            };

            // Get JSON Response
            var response = await REST.GetJSON<LunchDataModel>("LoadFamilyLunchData", formContent);
            // Await Async Task
            string statusCheck = "Error";
            // When the response carries no status code, the literal "Error" is passed to
            // CheckStatus instead.
            if (response.statusCode != null) { statusCheck = response.statusCode.ToString(); }

            // Check Status (By Method)
            if (REST.CheckStatus(statusCheck) == true && response.dt_Data != null && response.dt_Data.Length > 0) {
                // [FamilyLunchBalance, StudentLunchBalance]
                return response.dt_Data;
            } else {
                // A failed status, a null array and an empty array all return null. The caller
                // treats null as "no records".
                return null;
            }
        }

        /// <summary>
        /// Uses the same busy guard and overlay as LoadLunchMenu. Then it picks one balance section
        /// from the first returned row.
        /// </summary>
        public async Task LoadMainLunchData() {
            if (IsBusy) { return; }
            IsBusy = true;
            waitingOverlay.ShowLoading();
            try {
                // Exceptions are swallowed. If GetLunchData throws, the assignment is skipped and
                // TheLunchData keeps its previous rows, which the sections below then redraw.
                TheLunchData = await GetLunchData();
            } catch (Exception) {
                // Nothing
            } finally {
                IsBusy = false;
                waitingOverlay.HideLoading();
            }

            // Rows beyond the first are not read here. They reach the deposit page through the
            // click handlers.
            if (TheLunchData != null) {
                // Only the first row is read. "False" means a family account; "True" means the
                // student's own account.
                if (!Convert.ToBoolean(TheLunchData[0].IsStudentAccount)) {
                    // Student Has Family Account
                    StudentLunchStack.IsVisible = false;
                    // The student section is hidden first, so only one balance section is visible
                    // at a time.
                    FamilyLunchStack.IsVisible = true;
                    // Set Data
                    Double BalanceData = Convert.ToDouble(TheLunchData[0].LunchBalance.ToString());
                    // The balance goes through its string form to a double and shows two decimals
                    // in the current culture. For example, -3.5 shows as "$-3.50" and turns red
                    // below.
                    lbl_FamilyBalanceData.Text = string.Format("${0:f2}", BalanceData);
                    // Data Formating
                    if (BalanceData < 0) {
                        // If Negative Balance
                        lbl_FamilyBalanceData.TextColor = Color.Red;
                    } else {
                        // If Positive Balance
                        lbl_FamilyBalanceData.TextColor = Styles.ZENRETIX_Black;
                    }
                    // Button Setup
                    if (Convert.ToBoolean(TheLunchData[0].IsAllowOnlinePayment) == true) {
                        // Enabling here re-arms a button that an earlier tap disabled.
                        btn_Deposit_FamilyLunch.IsVisible = true;
                        btn_Deposit_FamilyLunch.IsEnabled = true;
                    } else {
                        // Only hidden; IsEnabled keeps its earlier value.
                        btn_Deposit_FamilyLunch.IsVisible = false;
                    }

                } else {
                    // Student Has Own Account
                    FamilyLunchStack.IsVisible = false;
                    // Mirrors the family branch for a student's own account.
                    StudentLunchStack.IsVisible = true;
                    // Set Data
                    Double BalanceData = Convert.ToDouble(TheLunchData[0].LunchBalance.ToString());
                    // This format has a space after the sign, so -3.5 shows as "$ -3.50", unlike
                    // the family label.
                    lbl_StudentBalanceData.Text = string.Format("$ {0:f2}", BalanceData);
                    // Data Formating
                    if (BalanceData < 0) {
                        // If Negative Balance
                        lbl_StudentBalanceData.TextColor = Color.Red;
                    } else {
                        // If Positive Balance
                        lbl_StudentBalanceData.TextColor = Styles.ZENRETIX_Black;
                    }
                    // Button Setup
                    if (Convert.ToBoolean(TheLunchData[0].IsAllowOnlinePayment) == true) {
                        // Enabling here re-arms the student button after an earlier tap.
                        btn_Deposit_StudentLunch.IsVisible = true;
                        btn_Deposit_StudentLunch.IsEnabled = true;
                    } else {
                        // Only hidden, as in the family branch.
                        btn_Deposit_StudentLunch.IsVisible = false;
                    }
                }
            } else {
                // Data Return But No Records (Hide Both Stacks)
                FamilyLunchStack.IsVisible = false;
                // A null result hides both balance sections, including their deposit buttons. The
                // menu section stays as it was.
                StudentLunchStack.IsVisible = false;
            }
        }

        /// <summary>
        /// Opens the deposit page on the loaded lunch rows, where the account is picked.
        /// TheLunchData must be non-null with at least one row, which holds because the button is
        /// reachable only after a load that showed this section.
        /// </summary>
        async void OpenStudentLunchPayments(object sender, EventArgs e) {
            // Start Loader
            waitingOverlay.ShowLoading();
            // Disabled before the await so a second tap cannot push a second page. It stays
            // disabled after the page closes.
            btn_Deposit_StudentLunch.IsEnabled = false;
            // The deposit view is wrapped in a NavigationPage and pushed modally with a new
            // ObservableCollection built from the loaded rows. The overlay is hidden once the push
            // completes.
            await Navigation.PushModalAsync(new Xamarin.Forms.NavigationPage(new Views.MainApp.Lunch.NewLunchDepositView(new System.Collections.ObjectModel.ObservableCollection<LunchModel>(TheLunchData))));
            // End Loader
            waitingOverlay.HideLoading();
        }

        /// <summary>
        /// Matches OpenStudentLunchPayments except for the button it disables. Both handlers hand
        /// the same rows to the deposit page.
        /// </summary>
        async void OpenFamilyLunchPayments(object sender, EventArgs e) {
            // Start Loader
            waitingOverlay.ShowLoading();
            // Disabled before the await so a second tap cannot push another page. It stays
            // disabled until a reload enables it.
            btn_Deposit_FamilyLunch.IsEnabled = false;
            // Pushes the same deposit view over a copy of TheLunchData. That requires at least one
            // loaded row, which the visible family section implies.
            await Navigation.PushModalAsync(new Xamarin.Forms.NavigationPage(new Views.MainApp.Lunch.NewLunchDepositView(new System.Collections.ObjectModel.ObservableCollection<LunchModel>(TheLunchData))));
            // End Loader
            waitingOverlay.HideLoading();
        }

    }
}
