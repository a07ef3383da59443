/*
 * Shows a "Quick Links" list for the student's building, built from up to four description/URL
 * pairs in the building data. The constructor builds a header, a scrollable link list and a "No
 * Quick Links Available" panel, then starts LoadQuickLinks. LoadQuickLinks fetches the building
 * data, turns each complete pair into a tappable row via BuildQuickLinkStack, and shows either the
 * rows or the empty panel. Tapping a row parses its URL and hands it to OpenBrowser, which opens
 * it in the platform's preferred browser.
 */
using System;
using System.Threading.Tasks;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Style;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace WelviVan.Views.MainApp.MainStudentPages.More.Quick_Links
{
    public class Quick_Links_View : ContentView
    {
        /// <summary>
        /// Overlay shown for the length of the building-data fetch and hidden in the finally block,
        /// so it comes down on success and on failure.
        /// </summary>
        private WaitingOverlay waitingOverlay;

        /// <summary>
        /// Holds one row per populated link slot, inside the scroll view; its visibility is always
        /// set opposite to NoRecordStack.
        /// </summary>
        private StackLayout Links_stack;

        /// <summary>
        /// Last building data fetched; the tap commands read this field when tapped, not when the
        /// row was built.
        /// </summary>
        private BuildingDataCommon MyBuildingData;

        private StackLayout NoRecordStack;

        /// <summary>
        /// Guards LoadQuickLinks against running twice at once; only this class can set it.
        /// </summary>
        public bool IsBusy { get; private set; }

        public Quick_Links_View()
        {
            waitingOverlay = new WaitingOverlay();

            BackgroundColor = Styles.ZENRETIX_White;

            var listHeader = new Label
            {
                Text = "Quick Links",
                BackgroundColor = Styles.FamilyHeaderColor,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            Links_stack = new StackLayout
            {
                BackgroundColor = Styles.ZENRETIX_White,
                Spacing = 5,
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var scrollView = new ScrollView
            {
                Content = Links_stack
            };

            var listNoRecordFound = new Label
            {
                Text = "No Quick Links Available",
                BackgroundColor = Styles.ZENRETIX_Gray,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true)
            };

            NoRecordStack = new StackLayout
            {
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { listNoRecordFound }
            };

            // Not awaited, so the constructor carries on and assigns Content while the fetch runs;
            // the rows and visibility flags are filled in once the data arrives.
            LoadQuickLinks();

            // Both the link list and the empty panel are children here; their IsVisible flags
            // decide which one the user sees.
            var stack = new StackLayout
            {
                Children = { listHeader, scrollView, NoRecordStack}
            };
            Content = stack;
        }


        /// <summary>
        /// Fetches the building data and rebuilds the link rows; a slot yields a row only when both
        /// its description and its URL are non-empty.
        /// </summary>
        async Task LoadQuickLinks()
        {
            // Cleared before the busy check, so a reload starts from an empty list rather than
            // appending to the rows already shown.
            Links_stack.Children.Clear();

            if (IsBusy)
                return;

            IsBusy = true;
            waitingOverlay.ShowLoading();

            try
            {
                // If this throws, the exception is only logged and MyBuildingData keeps its
                // previous value, which is null on the first load, leading to the empty panel
                // below.
                MyBuildingData = await BuildingCommon.LoadStudentsBuildingData();
            }
            catch (Exception ext)
            {
                Console.WriteLine(ext);

            }
            finally
            {

                IsBusy = false;
                waitingOverlay.HideLoading();
            }

            if(MyBuildingData != null)
            {
                // Starts in the empty state; any slot that qualifies below flips the list back on.
                Links_stack.IsVisible = false;
                NoRecordStack.IsVisible = true;

                // Example: slots 1 and 3 complete and slot 2 missing its URL gives two rows, in
                // slot order 1 then 3, and hides the empty panel.
                if (!string.IsNullOrEmpty(MyBuildingData.CustomLinkDescription1) && !string.IsNullOrEmpty(MyBuildingData.CustomLinkURL1))
                {
                    Links_stack.IsVisible = true;
                    NoRecordStack.IsVisible = false;
                    var stack = BuildQuickLinkStack(MyBuildingData.CustomLinkDescription1);
                    // The URL must parse as an absolute URI; a relative or malformed value makes
                    // the tap do nothing.
                    stack.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { if (Uri.TryCreate(MyBuildingData.CustomLinkURL1, UriKind.Absolute, out var uri)) OpenBrowser(uri); })
                    });

                    Links_stack.Children.Add(stack);
                }

                if (!string.IsNullOrEmpty(MyBuildingData.CustomLinkDescription2) && !string.IsNullOrEmpty(MyBuildingData.CustomLinkURL2))
                {
                    Links_stack.IsVisible = true;
                    NoRecordStack.IsVisible = false;
                    var stack = BuildQuickLinkStack(MyBuildingData.CustomLinkDescription2);
                    stack.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { if (Uri.TryCreate(MyBuildingData.CustomLinkURL2, UriKind.Absolute, out var uri)) OpenBrowser(uri); })
                    });

                    Links_stack.Children.Add(stack);
                }

                if (!string.IsNullOrEmpty(MyBuildingData.CustomLinkDescription3) && !string.IsNullOrEmpty(MyBuildingData.CustomLinkURL3))
                {
                    Links_stack.IsVisible = true;
                    NoRecordStack.IsVisible = false;
                    var stack = BuildQuickLinkStack(MyBuildingData.CustomLinkDescription3);
                    stack.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { if (Uri.TryCreate(MyBuildingData.CustomLinkURL3, UriKind.Absolute, out var uri)) OpenBrowser(uri); })
                    });

                    Links_stack.Children.Add(stack);
                }

                if (!string.IsNullOrEmpty(MyBuildingData.CustomLinkDescription4) && !string.IsNullOrEmpty(MyBuildingData.CustomLinkURL4))
                {
                    Links_stack.IsVisible = true;
                    NoRecordStack.IsVisible = false;
                    var stack = BuildQuickLinkStack(MyBuildingData.CustomLinkDescription4);
                    stack.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => { if (Uri.TryCreate(MyBuildingData.CustomLinkURL4, UriKind.Absolute, out var uri)) OpenBrowser(uri); })
                    });

                    Links_stack.Children.Add(stack);
                }
            }
            else
            {
                Links_stack.IsVisible = false;
                NoRecordStack.IsVisible = true;
            }
        }

        /// <summary>
        /// Opens the URI with Xamarin.Essentials using the system-preferred mode, an in-app browser
        /// where the platform has one, with the title hidden and custom toolbar and control
        /// colours; async void, so callers cannot await it.
        /// </summary>
        public async void OpenBrowser(Uri uri)
        {
            await Browser.OpenAsync(uri, new BrowserLaunchOptions
            {
                LaunchMode = BrowserLaunchMode.SystemPreferred,
                TitleMode = BrowserTitleMode.Hide,

                PreferredToolbarColor = System.Drawing.Color.AliceBlue,
                PreferredControlColor = System.Drawing.Color.Violet
            });
        }

        /// <summary>
        /// Builds one link row: a bold, link-coloured label laid over a shadow image; the caller
        /// attaches the tap handler.
        /// </summary>
        public RelativeLayout BuildQuickLinkStack(string descriptionText)
        {
            // Tail truncation keeps a long description on one line, cut off with an ellipsis at
            // the end.
            var lblDescription = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Styles.ZENRETIX_Link_Color,
                FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(true),
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = descriptionText
            };

            var innerStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 5, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { lblDescription }
            };

            // Row 0 is a one-unit spacer and row 1 (30 units) holds the label; the single column
            // is fixed at 300 units wide.
            var grid = new Grid
            {
                Padding = new Thickness(0, 1, 1, 1),
                RowSpacing = 1,
                ColumnSpacing = 1,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength
                (
                    1,
                    GridUnitType.Absolute
                )
            });

            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength
                (
                    30,
                    GridUnitType.Absolute
                )
            });

            grid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength
                (
                    300,
                    GridUnitType.Absolute
                )
            });

            grid.Children.Add(innerStack, 0, 1);

            // A fixed height of 50 sets each row's size; the constraints below are computed from
            // it.
            var layout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50,
                Padding = new Thickness(0),
            };

            var shadow = new Image
            {
                Source = Styles.CardStyles.CardIcons.Shadow0240,
                Aspect = Aspect.Fill
            };

            // The shadow image is stretched across the whole row, behind the grid that is added
            // after it.
            layout.Children.Add(shadow,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height));

            // The grid is inset 10 units from the left and top; its width is the row width minus
            // 15. For example, a 360-wide row gives a 345-wide grid starting at x = 10.
            layout.Children.Add(grid,
                Constraint.Constant(10),
                Constraint.Constant(10),
                Constraint.RelativeToParent(parent => parent.Width - 15),
                Constraint.RelativeToParent(parent => parent.Height - 0));

            return layout;
        }

    }
}
