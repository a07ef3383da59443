/*
 * Shows an incoming push notification as a modal popup card: a close icon, a fixed "New Message:"
 * header, then the given title and body. The constructor builds the whole visual tree in code, and
 * the page's Content is set only at the end, once every label is added. Tapping the close icon
 * runs OnClose, which pops the popup with its exit animation. The hardware back button is
 * swallowed, so the close icon is the way out. OnItemSelected pushes a detail popup for a selected
 * PushMessages while a loading overlay is shown.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Style;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views
{
    public class NotificationPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Overlay shown around the detail-popup push in OnItemSelected.
        /// </summary>
        WaitingOverlay waitingOverlay;

        readonly RESTModel REST;
        public PushMessages[] items { set; get; }


        ObservableCollection<PushMessages> _listItems;

        /// <summary>
        /// Replacing the whole collection raises PropertyChanged so bindings pick up the new
        /// instance; adding or removing items is reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<PushMessages> listItems
        {
            get { return _listItems; }
            set
            {
                _listItems = value;
                OnPropertyChanged();
            }
        }
        public NotificationPage(string title, string body)
        {
            // Assigned through the field rather than the property, so no PropertyChanged is raised
            // during construction.
            _listItems = new ObservableCollection<PushMessages>();
            waitingOverlay = new WaitingOverlay();
            REST = DependencyService.Get<RESTModel>();
            // Enters from the bottom over 100 ms with a bounce, and leaves toward the top over 200
            // ms, with the background fading as well.
            MoveAnimation animation = new MoveAnimation()
            {
                DurationIn = 100,
                DurationOut = 200,
                EasingIn = Easing.BounceOut,
                EasingOut = Easing.CubicIn,
                HasBackgroundAnimation = true,
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Top
            };
            Animation = animation;
            Image closeIconImg = new Image
            {
                Source = ImageSource.FromFile(Styles.CloseDlgIcon)
            };
            // The Image has no tap event of its own, so a gesture recognizer routes taps to
            // OnClose.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += OnClose;
            closeIconImg.GestureRecognizers.Add(tapGestureRecognizer);
            // EndAndExpand pushes the close icon to the right edge of the card.
            var ClosestackLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.White,
                Spacing = 3,
            };
            ClosestackLayout.Children.Add(closeIconImg);

            Label messageLabel = new Label
            {
                BackgroundColor = Styles.FamilyHeaderColor,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = "New Message:"
            };

            Label titleLabel = new Label
            {
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = title

            };

            Label bodyLabel = new Label
            {
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                Text = body,



            };

            // Children stack top to bottom in the order they are added below, so the close row
            // sits above the header, title and body.
            StackLayout stackLayout = new StackLayout
            {
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,

                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 3,


            };
            stackLayout.Children.Add(ClosestackLayout);
            stackLayout.Children.Add(messageLabel);
            stackLayout.Children.Add(titleLabel);
            stackLayout.Children.Add(bodyLabel);

            // Centred vertically with a 15-unit margin, so the card floats over the dimmed popup
            // background instead of filling the screen.
            Frame frame = new Frame()
            {

                Margin = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White,
                Content = stackLayout

            };

            this.Content = frame;
        }
        /// <summary>
        /// The overlay is hidden only after PushAsync completes, so it covers the detail popup's
        /// entry animation; the date, title and message of the selected item are passed to
        /// ShowMessageDetail.
        /// </summary>
        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            waitingOverlay.ShowLoading();
            var item = e.SelectedItem as PushMessages;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new ShowMessageDetail(item.UpdateDate, item.title, item.message));
            waitingOverlay.HideLoading();
        }
        async void OnClose(object sender, EventArgs e)
        {
            // Passing true plays the configured exit animation before the popup is removed.
            await Navigation.PopPopupAsync(true);

        }
        /// <summary>
        /// Because true is always returned, a back press never closes this popup.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // you can disable the back button by returning true here.
            return true;
        }
    }
}
