/*
 * Shows a school's photo, name, address, phone and fax, and makes the phone and address open the
 * phone dialer and the maps app when tapped. The constructor only builds the layout and subscribes
 * to the "LoadBuildingData" message, so the fields stay blank until App sends that message.
 * LoadBuildingData then fetches the building record through Helpers.BuildingCommon, clears the
 * IsBusy guard, and fills the labels. It also shows or hides the phone and fax rows, loads the
 * photo from the site's file address, and replaces the tap handlers. OnPhoneClicked and
 * OpenLocation run only from those tap handlers.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.ViewModels.SchoolBellSchedule;
using WelviVan.Style;

using Telerik.XamarinForms.PdfViewer;
using FFImageLoading;

using System.Net.Http;
using System.Web;

namespace WelviVan.Views.MainApp.MainStudentPages.More.School101.School_Info
{
    public class School_DetailsView : ContentView
    {
        private readonly RESTModel REST;
        WaitingOverlay waitingOverlay;
        /// <summary>
        /// This is the photo width on normal screens. On large screens it is replaced by a 400 by
        /// 400 size.
        /// </summary>
        const int IMAGE_SIZE = 250;
        private Image SchoolPhoto;
        private Label SchoolName;
        private Label AddressLabel;
        private Label CSZLabel;
        private StackLayout PhoneLayout;
        private Label PhoneLabel;
        private StackLayout FaxLayout;
        private Label FaxLabel;
        private StackLayout AddressLayout;
        BuildingDataCommon MyBuildingData;

        public Boolean IsBusy { get; private set; }

        public School_DetailsView()
        {
            waitingOverlay = new WaitingOverlay();
            REST = DependencyService.Get<RESTModel>();

        
            BackgroundColor = Styles.ZENRETIX_White;

            //update list
            MessagingCenter.Subscribe<App>(this, "LoadBuildingData", async (sender) =>
            {
                // Messages that arrive while a load is running are ignored because of the IsBusy
                // check in LoadBuildingData.
                await LoadBuildingData();
            });

            Label FamilyHeader = new Label
            {
                Text = "School Details",
                BackgroundColor = Styles.FamilyHeaderColor,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };

            // No height is requested here, so with AspectFit on smaller screens the image's own
            // proportions set its height within the 250 width.
            SchoolPhoto = new Image
            {
                Aspect = Aspect.AspectFit,
                WidthRequest = IMAGE_SIZE,
            };

            StackLayout SchoolPhotoStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0,0,0,0),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    SchoolPhoto
                },
            };

            SchoolName = new Label
            {
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontAttributes = FontAttributes.Bold,
                Text = "",
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };

            StackLayout SchoolNameLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0, 5, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    SchoolName
                },
            };


            AddressLabel = new Label
            {
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontAttributes = FontAttributes.None,
                Text = "", FontFamily = Styles.ZENRETIXFontFmaily(false)
            };

            CSZLabel = new Label
            {
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontAttributes = FontAttributes.None,
                Text = "",
                FontFamily = Styles.ZENRETIXFontFmaily(false),
            };

            AddressLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    AddressLabel,
                    CSZLabel
                },
            };

            var PhoneLabelTitle = new Label
            {
                Text = "Phone: ",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };

            PhoneLabel = new Label
            {
                TextColor = Styles.ZENRETIX_Blue,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontAttributes = FontAttributes.None,
                Text = "",
                FontFamily = Styles.ZENRETIXFontFmaily(false),
            };

            PhoneLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    PhoneLabelTitle,
                    PhoneLabel
                },
            };

            var FaxLabelTitle = new Label
            {
                Text = "Fax: ",
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };

            FaxLabel = new Label
            {
                TextColor = Styles.ZENRETIX_Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontAttributes = FontAttributes.None,
                Text = "",
                FontFamily = Styles.ZENRETIXFontFmaily(false),
            };

            FaxLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    FaxLabelTitle,
                    FaxLabel
                },
            };

            StackLayout SchoolDetailsStackLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    FamilyHeader,
                    SchoolPhotoStack,
                    SchoolNameLayout,
                    AddressLayout,
                    PhoneLayout,
                    FaxLayout,
                }
            };

            // Both dimensions must exceed the threshold. A screen that is wide but short keeps the
            // small sizes.
            if (App.ScreenWidth > SizeHelper.LargeScreen && App.ScreenHeight > SizeHelper.LargeScreen)
            {
                // Extra large screen e.g. iPads.
                SchoolPhoto.HeightRequest = 400;
                // The photo is made square, 400 by 400, so the larger photo keeps the same fit as
                // the small one.
                SchoolPhoto.WidthRequest = SchoolPhoto.HeightRequest;
                SchoolName.FontSize = SizeHelper.sizeFont(NamedSize.Large);
                AddressLabel.FontSize = SizeHelper.sizeFont(NamedSize.Large);
                CSZLabel.FontSize = SizeHelper.sizeFont(NamedSize.Large);
                PhoneLabel.FontSize = SizeHelper.sizeFont(NamedSize.Large);
            }

     
            // The ScrollView lets the stacked rows scroll when they are taller than the screen,
            // which matters most with the large photo and fonts.
            this.Content = new ScrollView { Content = SchoolDetailsStackLayout };
        
        }

        private async Task LoadBuildingData()
        {
            // A second message during a load returns at once, so only the first load updates the
            // view.
            if (IsBusy) return;
            IsBusy = true;
            waitingOverlay.ShowLoading();

            try
            {
                // If this throws, MyBuildingData keeps its earlier value, so the code below
                // refills the view from the last successful load, or clears it when there was
                // none.
                MyBuildingData = await Helpers.BuildingCommon.LoadStudentsBuildingData();
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                // The guard is released before the labels are updated, so the rest of the method
                // does not hold the busy state.
                IsBusy = false;
                waitingOverlay.HideLoading();
            }



            if (MyBuildingData != null)
            {

                // Both an empty ID and "0" mean there is no photo. In that case the previous
                // Source is left as it was, not cleared.
                if (!string.IsNullOrEmpty(MyBuildingData.PhotoFileID) && MyBuildingData.PhotoFileID.Equals("0") == false)
                {
                    var myUrl = "https://" + Helpers.Settings.SiteUrlToken.ToString() + "/ZENRETIX/mobileFiles/" + MyBuildingData.PhotoFileID;
                    // With caching turned off, each load that has a photo ID fetches the image
                    // again instead of reusing a cached copy.
                    SchoolPhoto.Source = new UriImageSource
                    {
                        Uri = new Uri(myUrl),
                        CachingEnabled = false
                    };
                }

                SchoolName.Text = MyBuildingData.SchoolName;
                AddressLabel.Text = MyBuildingData.Address;
                // Null parts become empty text when joined. For example, "Springfield", "IL" and
                // "62701" give "Springfield IL 62701", and three nulls give two spaces.
                CSZLabel.Text = MyBuildingData.City + " " + MyBuildingData.State + " " + MyBuildingData.Zip;

                if (!string.IsNullOrEmpty(MyBuildingData.Phone))
                {
                    PhoneLayout.IsVisible = true;
                    PhoneLabel.Text = MyBuildingData.Phone;

                    // The recognizer is replaced on every load that has a phone number. The handler
                    // reads the label's current text when tapped, not the number captured here.
                    PhoneLabel.GestureRecognizers.Clear();
                    PhoneLabel.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => OnPhoneClicked(PhoneLabel)),
                    });
                }
                else
                {
                    PhoneLayout.IsVisible = false;
                }

                if (!string.IsNullOrEmpty(MyBuildingData.Fax))
                {
                    FaxLayout.IsVisible = true;
                    FaxLabel.Text = MyBuildingData.Fax;
                }
                else
                {
                    FaxLayout.IsVisible = false;
                }

                // The clear happens before the address check, so a load with an empty address
                // removes the tap handler left from an earlier load.
                AddressLayout.GestureRecognizers.Clear();
                if (!string.IsNullOrEmpty(AddressLabel.Text))
                {
                    // The text is captured now, so a tap opens the address from this load, even if
                    // the labels change later.
                    string locationString = AddressLabel.Text + " " + CSZLabel.Text;

                    // As with the phone, the recognizer is replaced on every load that has an address.
                    AddressLayout.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => OpenLocation(locationString)),
                    });
                }
            }
            else
            {
                // This branch only blanks the text. The photo, the visibility of the phone and fax
                // rows, and the phone tap handler stay as they were.
                SchoolName.Text = "";
                AddressLabel.Text = "";
                CSZLabel.Text = "";
                PhoneLabel.Text = "";
                FaxLabel.Text = "";
            }

        }


        void OnPhoneClicked(Object sender)
        {
            // The sender is always the PhoneLabel passed by the tap command, so the number dialed
            // is whatever the label shows when it is tapped.
            Label obj = (Label)sender;
            App.PhoneFeatureService.Call(obj.Text);
        }


        async void OpenLocation(string location)
        {
            // Escaping makes the address safe to place in a URI query, so spaces and commas cannot
            // break the link. For example, "1 Main St" becomes "1%20Main%20St", and null becomes
            // an empty query.
            string encodedLocation = Uri.EscapeDataString(location ?? "");

            // Only iOS and Android are handled, and on any other platform a tap on the address
            // does nothing.
            if (Device.RuntimePlatform == "iOS")
            {
                await Xamarin.Essentials.Launcher.OpenAsync("http://maps.apple.com/?q=" + encodedLocation);
            }
            else if (Device.RuntimePlatform == "Android")
            {
                // Android's geo URI with 0,0 coordinates plus a q query asks the maps app to
                // search for the address text.
                await Xamarin.Essentials.Launcher.OpenAsync("geo:0,0?q=" + encodedLocation);
            }
        }

    }
}
