/*
 * Builds a dashboard that lists the selected student's events, system-wide messages and unread
 * push messages in one ListView, newest first. The constructor builds the list and its layout,
 * then fills it through LoadEventData, which swaps in a new collection from LoadDashBoardEvents.
 * Selecting a row opens a popup with the event's details. For push notification rows it first
 * updates the notification status, refetches App.UnReadPushMessages and reloads the list. The
 * shared App state read here is DashBoardEvents, pStudentsOfParent, pStuIndex and
 * UnReadPushMessages, and DashBoardEventItemTemplate draws each row.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Style;
using WelviVan.Views.MainApp.MainStudentPages.DashBoardCard;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace WelviVan.Views
{
    /// <summary>
    /// Main Dashboard  View Control
    /// </summary>
    class MainDashBoardView : ContentView
    {
        #region VARIABLE DECLARATIONS

        /// <summary>
        /// Resolved from the Xamarin.Forms DependencyService in the constructor; being readonly, it
        /// can only be assigned there.
        /// </summary>
        readonly RESTModel REST;

        /// <summary>
        /// Its ItemsSource is never edited in place; each reload replaces it with a new collection.
        /// </summary>
        ListView EventListView;

        public Events[] Events { get; set; }

        private StudentDataCommon studentDataCommon;

        /// <summary>
        /// Shown and hidden around loading and selection handling; LoadDashBoardEvents uses it
        /// while the constructor is still running.
        /// </summary>
        WaitingOverlay waitingOverlay;

        #endregion

        /// <summary>
        /// Construtor for Main Dashboard View
        /// </summary>
        public MainDashBoardView()
        {
            
            // Must be created before LoadEventData runs below, because LoadDashBoardEvents calls
            // ShowLoading on it and would hit a null reference otherwise.
            waitingOverlay = new WaitingOverlay();

            REST = DependencyService.Get<RESTModel>();

            studentDataCommon = new StudentDataCommon();

            BackgroundColor = Styles.BackGroundColor;

            // Rows have a fixed height of 130, raised to 150 on large screens further down; the
            // header and footer are empty labels.
            EventListView = new ListView
            {
                BackgroundColor = Color.White,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Header = new Label(),
                ItemTemplate = new DataTemplate(typeof(DashBoardEventItemTemplate)),
                RowHeight = 130,
                Footer = new Label(),
            };

            EventListView.ItemTemplate.SetBinding(TextCell.TextProperty, "StartDate");
            // The handler clears SelectedItem when it finishes, so this event fires a second time
            // with a null item, which the handler returns from early.
            EventListView.ItemSelected += OnItemSelected;

            // Needs App.DashBoardEvents and App.UnReadPushMessages to be non-null, and
            // App.pStuIndex to be a valid index into App.pStudentsOfParent as soon as any event
            // carries a student reference number.
            LoadEventData();

            Label cardTitleLbl = new Label
            {
                Text = "Dashboard",
                BackgroundColor = Styles.FamilyHeaderColor,
                TextColor = Styles.ZENRETIX_Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontAttributes = FontAttributes.Bold,
                FontFamily = Styles.ZENRETIXFontFmaily(true),
            };

            var CalendarLayout = new StackLayout
            {
                Padding = new Thickness(5, 0, 5, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                     {
                      EventListView
                     },
            };


            var MainCalendarLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                BackgroundColor = Styles.ZENRETIX_Gray,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                 {
                    cardTitleLbl,
                    CalendarLayout
                 },
            };

            // Both width and height must exceed the large-screen threshold; a screen that is large
            // in only one dimension keeps the 130 row height.
            if (App.ScreenWidth > SizeHelper.LargeScreen && App.ScreenHeight > SizeHelper.LargeScreen){
                EventListView.RowHeight = 150;
            }

            Content = MainCalendarLayout;
        }

        /// <summary>
        /// Rebuilds the whole list from App state; it runs at construction and again after a push
        /// notification's status changes.
        /// </summary>
        public void LoadEventData()
        {
            EventListView.ItemsSource = LoadDashBoardEvents();
        }

        /// <summary>
        /// OnEventTaped: Event Tap
        /// </summary>
        /// <param name="sender"></param>
        async void OnEventTaped(object sender)
        {
            Card card = (Card)sender;

            waitingOverlay.ShowLoading();

            // eventID holds the raw event type, so it is compared with the numeric value of the
            // push notification enum member.
            if (card.eventID == Convert.ToInt16(EventsCommon.ParentDashBoardEvents.PushNotification))
            {
                // Without a device token or family reference number, the status update is skipped
                // but the detail popup still opens.
                if (!String.IsNullOrEmpty(App.DeviceToken) && 
                    !String.IsNullOrEmpty(App.pFamRefNum))
                {
                    // The card's due date, as a string, is what identifies the notification to the
                    // status update. The order matters: update first, then refetch unread
                    // messages, then reload, so the list reflects the new state.
                    await EventsCommon.UpdatePushNotificationStatus(card.DueDate.ToString());
                    App.UnReadPushMessages = null;
                    App.UnReadPushMessages = await EventsCommon.CheckForUnreadPushMessages(App.pFamRefNum,App.DeviceToken);
                    LoadEventData();
                }
            }     

            // The popup is pushed with animation; details come from the card's own fields.
            await PopupNavigation.Instance.PushAsync(new ShowEventDetail(
                card.ImageType, 
                 card.DueDate, 
                 card.Title, 
                card.Description, 
                card.Location) ,true);

            waitingOverlay.HideLoading();
        }

        /// <summary>
        /// Item Selected Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            waitingOverlay.ShowLoading();
            // The overlay is already showing, so every exit path below must hide it.
            EventModel eventData = e.SelectedItem as EventModel;

            // A null item arrives when SelectedItem is cleared at the end of this handler, or when
            // the item is not an EventModel.
            if (eventData == null)
            {
                waitingOverlay.HideLoading();
                return;
            }

            // Push notification rows carry this event type because LoadDashBoardEvents assigns it
            // to every unread push message.
            if (eventData.eventID == Convert.ToInt16(EventsCommon.ParentDashBoardEvents.PushNotification))
            {
                if (!String.IsNullOrEmpty(App.DeviceToken) && 
                    !String.IsNullOrEmpty(App.pFamRefNum))
                {
                    // For push rows, StartDate was produced by Convert.ToDateTime from UpdateDate,
                    // so its string form is passed back as the message's identifying date.
                    await EventsCommon.UpdatePushNotificationStatus(eventData.StartDate.ToString());
                    App.UnReadPushMessages = null;
                    App.UnReadPushMessages = await EventsCommon.CheckForUnreadPushMessages(App.pFamRefNum, App.DeviceToken);
                    LoadEventData();
                }
            }

            await PopupNavigation.Instance.PushAsync(new ShowEventDetail(
                 eventData.ImageType,
                 eventData.StartDate,
                 eventData.Title,
                 eventData.Detail,
                 eventData.Location), true);

            waitingOverlay.HideLoading();
            // Clearing the selection lets the same row be tapped again; it also re-raises
            // ItemSelected with null, handled by the check above.
            EventListView.SelectedItem = null;
        }

        /// <summary>
        /// Loads the dashboard events of the selected student, the system wide messages and the unread push messages
        /// </summary>
        public ObservableCollection<EventModel> LoadDashBoardEvents()
        {

            // The overlay brackets work that runs synchronously, including when called from the
            // constructor.
            waitingOverlay.ShowLoading();

            ObservableCollection<EventModel> dashBoardEvent = new ObservableCollection<EventModel>();

            // Each source event yields at most one row; rows for other students are dropped.
            foreach (WelviVan.Models.Events EventsElm in App.DashBoardEvents)
            {
                // A null StuRefNum marks a system-wide message that is shown for every student;
                // otherwise the row must belong to the selected student.
                if (EventsElm.StuRefNum != null)
                {
                    //displays the item for the correct student
                    if (Convert.ToInt64(EventsElm.StuRefNum) == App.pStudentsOfParent[App.pStuIndex].StuRefNum)
                    {
                        // Example: a StuRefNum of "1042" becomes 1042 and is kept only if the
                        // student at App.pStuIndex has StuRefNum 1042; a value Convert.ToInt64
                        // cannot parse throws.
                        EventModel dashBoardEvents = new EventModel();
                        dashBoardEvents.Title = EventsElm.Title;
                        dashBoardEvents.Detail = EventsElm.Detail;
                        // A missing location becomes an empty string, so the detail popup never
                        // receives null for it.
                        if(EventsElm.Location != null){
                            dashBoardEvents.Location = EventsElm.Location.ToString();
                        }else{
                            dashBoardEvents.Location = "";
                        }
                        // dateTimeStr is the text the row template binds to, formatted with the
                        // current culture; StartDate is kept separately for sorting.
                        dashBoardEvents.dateTimeStr = EventsElm.StartDate.ToString();
                        dashBoardEvents.StartDate = EventsElm.StartDate;
                        dashBoardEvents.EndDate = EventsElm.EndDate;
                        // Colour and icon are chosen from the event type, and eventID keeps that
                        // type so selection can recognise push notifications.
                        dashBoardEvents.Color = EventsCommon.GetEventColor(EventsElm.EventType);
                        dashBoardEvents.ImageType = EventsCommon.GetEventIcon(EventsElm.EventType);
                        dashBoardEvents.eventID = EventsElm.EventType;
                        dashBoardEvent.Add(dashBoardEvents);
                    }
                }
                else
                {   //display system wide messages for all student
                    EventModel dashBoardEvents = new EventModel();
                    dashBoardEvents.Title = EventsElm.Title;
                    dashBoardEvents.Detail = EventsElm.Detail;
                    if(EventsElm.Location != null){
                        dashBoardEvents.Location = EventsElm.Location.ToString();
                    }else{
                        dashBoardEvents.Location = "";
                    }
                    dashBoardEvents.dateTimeStr = EventsElm.StartDate.ToString();
                    dashBoardEvents.StartDate = EventsElm.StartDate;
                    dashBoardEvents.EndDate = EventsElm.EndDate;
                    dashBoardEvents.Color = EventsCommon.GetEventColor(EventsElm.EventType);
                    dashBoardEvents.ImageType = EventsCommon.GetEventIcon(EventsElm.EventType);
                    dashBoardEvents.eventID = EventsElm.EventType;
                    dashBoardEvent.Add(dashBoardEvents);
                }

            }

            // Throws if App.UnReadPushMessages is null; an empty array adds no rows.
            if (App.UnReadPushMessages.Length > 0)
            {
                foreach (PushMessages pushMessagesElement in App.UnReadPushMessages)
                {
                    EventModel dashBoardEvents = new EventModel();
                    dashBoardEvents.Title = pushMessagesElement.title;
                    dashBoardEvents.Detail = pushMessagesElement.message;
                    dashBoardEvents.Location = "";
                    dashBoardEvents.dateTimeStr = pushMessagesElement.UpdateDate.ToString();
                    // Start and end are both the message's update time, so each push row is a
                    // single instant.
                    dashBoardEvents.StartDate = Convert.ToDateTime(pushMessagesElement.UpdateDate);
                    dashBoardEvents.EndDate = Convert.ToDateTime(pushMessagesElement.UpdateDate);
                    // Every push message is typed as a push notification, whatever its content, so
                    // the selection handlers take the status-update path for it.
                    dashBoardEvents.Color = EventsCommon.GetEventColor(Convert.ToInt16(EventsCommon.ParentDashBoardEvents.PushNotification));
                    dashBoardEvents.ImageType = EventsCommon.GetEventIcon(Convert.ToInt16(EventsCommon.ParentDashBoardEvents.PushNotification));
                    dashBoardEvents.eventID = Convert.ToInt16(EventsCommon.ParentDashBoardEvents.PushNotification);
                    dashBoardEvent.Add(dashBoardEvents);
                }

            }

            // OrderByDescending is stable, so rows with equal StartDate keep their insertion
            // order: student and system events in source order, then push messages. For example, a
            // push at 10:00 and an event at 10:00 appear with the event first, both above a 09:00
            // event.
            dashBoardEvent = new ObservableCollection<EventModel>(dashBoardEvent.OrderByDescending(x => x.StartDate).ToList());

            waitingOverlay.HideLoading();

            return dashBoardEvent;
        }
    }

    /// <summary>
    /// Dash Board Event Template Cell
    /// </summary>
    public class DashBoardEventItemTemplate : ViewCell
    {
        /// <summary>
        /// Builds one row: a date line with a calendar icon, the title, and the detail text, laid
        /// over a shadow image.
        /// </summary>
        public DashBoardEventItemTemplate()
        {
            var dtLbl = new Label
            {
                FontSize = SizeHelper.sizeFont(NamedSize.Small),
                FontFamily = Styles.ZENRETIXFontFmaily(false),
                TextColor = Styles.ZENRETIX_MediumGrey,
                VerticalOptions = LayoutOptions.Center
            };

            // Binds to the preformatted string rather than StartDate, so no converter is needed
            // here.
            dtLbl.SetBinding(Label.TextProperty, "dateTimeStr");

            StackLayout dTStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Image
                    {
                        // A fixed 10×10 icon sits beside the date inside a 20-high horizontal
                        // stack.
                        HeightRequest = 10,
                        WidthRequest = 10,
                        VerticalOptions = LayoutOptions.Center,
                        Source = Styles.CardStyles.CardIcons.SmallCalendar,
                    },
                    dtLbl
                }
            };

            var cellLabel = new Label
            {
                FontSize = SizeHelper.sizeFont(NamedSize.Large),
                FontFamily = Styles.ZENRETIXFontFmaily(false),
                TextColor = Styles.ZENRETIX_Black
            };

            // Title text comes from the EventModel the cell is bound to.
            cellLabel.SetBinding(Label.TextProperty, "Title");

            var DetailLbl = new Label
            {
                FontSize = SizeHelper.sizeFont(NamedSize.Medium),
                FontFamily = Styles.ZENRETIXFontFmaily(false),
                TextColor = Styles.ZENRETIX_MediumGrey
            };

            // Detail is wrapped in its own stack so it gets 10 units of top padding below the
            // title.
            DetailLbl.SetBinding(Label.TextProperty, "Detail");


            StackLayout DetailStack = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    DetailLbl
                }
            };


            StackLayout mainstack = new StackLayout
            {
                Padding = new Thickness(10, 0, 0, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                  dTStack,
                  cellLabel,
                  DetailStack,
                }
            };


            Grid TemplateGrid = new Grid
            {

                Padding = new Thickness(0, 1, 1, 1),
                RowSpacing = 1,
                ColumnSpacing = 1,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            //Rows Definitions

            TemplateGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70, GridUnitType.Absolute) });
            // Rows are 70 and 10 units high; the columns are 4 units, star, 100 units and 50 units
            // wide.
            TemplateGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Absolute) });

            // Column Defintions

            TemplateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Absolute) });
            TemplateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            TemplateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Absolute) });
            TemplateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Absolute) });


            // The arguments are left, right, top, bottom with exclusive ends, so the content spans
            // columns 1 to 3 in row 0, leaving the 4-unit first column and the 10-unit row empty.
            TemplateGrid.Children.Add(mainstack, 1, 4, 0, 1);


            // Requests 125 units, slightly below the list's 130 or 150 row height.
            var relativeLayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 125,
                Padding = new Thickness(0),
            };


            var image = new Image
            {
                Source = Styles.CardStyles.CardIcons.Shadow0240,
                Aspect = Aspect.Fill
            };

            // The shadow image is pinned at the origin and stretched to the full width and height
            // of the layout.
            relativeLayout.Children.Add(image,
                Constraint.Constant(0), Constraint.Constant(0),
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Height;
                }));


            // The grid starts at (10, 10) and is 15 narrower than the layout. Example: in a
            // 360-wide layout it spans x = 10 to 355, leaving 5 units on the right.
            relativeLayout.Children.Add(TemplateGrid,
                Constraint.Constant(10), Constraint.Constant(10),
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width - 15;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Height - 0;
                }));


            View = relativeLayout;



        }

    }
}
