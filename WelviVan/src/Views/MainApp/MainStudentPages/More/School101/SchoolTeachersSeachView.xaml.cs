/*
 * Shows a searchable list of teachers for the selected student's building and opens a detail popup
 * for a tapped teacher. Search text is debounced by 500 ms and then passed to FilterString.
 * FilterString runs one search at a time and remembers only the latest text that arrives
 * meanwhile. Each search goes through GetTeachers, which posts the text and building number to
 * "FindTeachers" and returns rows only when the status check passes. A "LoadTeachers" message
 * reloads the list with an empty filter, and TeachersItemTemplate draws each row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using WelviVan.Helpers;
using WelviVan.Models;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace WelviVan.Views.MainApp.MainStudentPages.More.School101
{
    public class SchoolTeachersSeachView : ContentView
    {
        /// <summary>
        /// Resolved through DependencyService in the constructor; GetTeachers uses it both for the
        /// request and for judging the returned status.
        /// </summary>
        readonly RESTModel REST;
        StudentDataCommon studentDataCommon;
        WaitingOverlay waitingOverlay;
        SearchBar searchBar;
        ListView TeachersListView;
        /// <summary>
        /// Holds the rows currently shown; cleared or failed searches set it to an empty array, so
        /// the list gets no rows rather than null.
        /// </summary>
        public Teachers[] TeacherData { get; set; }
        /// <summary>
        /// True while FilterString awaits GetTeachers; calls made during that time only record
        /// pendingFilter.
        /// </summary>
        public bool IsBusy { get; private set; }
        /// <summary>
        /// Token source of the current debounce delay; each keystroke swaps in a fresh source and
        /// cancels the old one.
        /// </summary>
        CancellationTokenSource throttleCts = new CancellationTokenSource();
        /// <summary>
        /// Newest text that arrived while a search was running, or null when nothing is queued; a
        /// later arrival overwrites an earlier one, so only the last waiting text is ever searched.
        /// </summary>
        string pendingFilter;

        public SchoolTeachersSeachView()
        {
            waitingOverlay = new WaitingOverlay();
            REST = DependencyService.Get<RESTModel>();
            studentDataCommon = new StudentDataCommon();


            BackgroundColor = Styles.ZENRETIX_White;
            var stackLayout = new StackLayout
            {
                Padding = 20,
                BackgroundColor = Styles.ZENRETIX_White
            };

            searchBar = new SearchBar
            {
                HeightRequest = 40,
                BackgroundColor = Color.White,
                Placeholder = "Search Teachers"
            };

            searchBar.TextChanged += EntryOnTextChanged;

            TeachersListView = new ListView
            {
                BackgroundColor = Color.White,
                SeparatorColor = Color.Black,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            TeachersListView.Header = new Label();

            TeachersListView.ItemTemplate = new DataTemplate(typeof(TeachersItemTemplate));

            TeachersListView.RowHeight = 105;

            TeachersListView.ItemTemplate.SetBinding(TextCell.TextProperty, "TeacherName");

            TeachersListView.ItemSelected += OnItemSelected;

            TeachersListView.Footer = new Label();


            // Subscribes as soon as the view is built; OnParentSet keeps this subscription in step
            // with the view's attachment.
            MessagingCenter.Subscribe<App>(this, "LoadTeachers", OnLoadTeachers);

            stackLayout.Children.Add(searchBar);
            stackLayout.Children.Add(TeachersListView);
            Content = stackLayout;
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Removing first means repeated parent changes leave at most one subscription, and a
            // view whose Parent becomes null stays unsubscribed.
            MessagingCenter.Unsubscribe<App>(this, "LoadTeachers");
            if (Parent != null)
            {
                MessagingCenter.Subscribe<App>(this, "LoadTeachers", OnLoadTeachers);
            }
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var teacher = e.SelectedItem as Teachers;
            // Setting SelectedItem to null at the end raises ItemSelected again with a null item,
            // which this check ignores.
            if (teacher == null)
            {
                return;
            }
            waitingOverlay.ShowLoading();
            await PopupNavigation.Instance.PushAsync(new ShowTeachersDetail(teacher.TeacherPhoto, teacher.TeacherName, teacher.TeacherEmail));
            waitingOverlay.HideLoading();
            // Clearing the selection lets the same teacher be tapped again to reopen the popup.
            TeachersListView.SelectedItem = null;
        }



        void EntryOnTextChanged(object sender, TextChangedEventArgs args)
        {
            // Null or empty text skips the debounce: the list is cleared at once and a search with
            // an empty expression runs straight away.
            if (!string.IsNullOrEmpty(args.NewTextValue))
            {
                if (args.NewTextValue.Length >= 1)
                {
                    // The previous source is cancelled after the new one is installed, so an
                    // earlier delay ends as cancelled and its continuation, limited to
                    // OnlyOnRanToCompletion, never runs; typing "a" then "ab" within 500 ms
                    // searches only "ab".
                    Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();

                    // The continuation runs on the captured synchronization context, so
                    // FilterString updates the list and overlay on the thread that raised
                    // TextChanged.
                    Task.Delay(TimeSpan.FromMilliseconds(500), throttleCts.Token).ContinueWith(async a =>
                {
                    await FilterString(args.NewTextValue); //metoda kien thritet per search
                }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());

                }
                else
                {
                    TeacherData = new Teachers[0];
                    TeachersListView.ItemsSource = TeacherData;
                    FilterString(string.Empty).ConfigureAwait(false);
                }
            }
            else
            {
                TeacherData = new Teachers[0];
                TeachersListView.ItemsSource = TeacherData;
                FilterString(string.Empty).ConfigureAwait(false);
            }
        }


        private async Task FilterString(string str)
        {
            // A call that arrives while another is running stores its text and returns; the latest
            // stored text is searched when the running call ends.
            if (IsBusy)
            {
                // allow only one search at a time
                pendingFilter = str;
                return;
            }

            IsBusy = true;
            waitingOverlay.ShowLoading();

            try
            {
                // An exception from the request is swallowed here, leaving TeacherData with
                // whatever it held before.
                TeacherData = await GetTeachers(str);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Clearing IsBusy before the queued search below means that recursive call is not
                // treated as busy and actually runs.
                IsBusy = false;
                waitingOverlay.HideLoading();
            }

            if (TeacherData != null)
            {
                TeachersListView.ItemsSource = TeacherData;
            }
            else
            {
                // GetTeachers returns null for a failed status or missing rows; an empty array
                // shows no rows instead.
                TeacherData = new Teachers[0];
                TeachersListView.ItemsSource = TeacherData;
            }

            if (pendingFilter != null)
            {
                // The queued text is taken and cleared before the recursive call, so it runs once;
                // text arriving during that call queues again.
                var next = pendingFilter;
                pendingFilter = null;
                await FilterString(next);
            }
        }

        public async Task<Teachers[]> GetTeachers(string filterString)
        {
            // The building comes from the student at App.pStuIndex in App.pStudentsOfParent, so
            // results follow the currently selected student.
            string bldg = App.pStudentsOfParent[App.pStuIndex].DbBuildingNumber.ToString();

            List<KeyValuePair<string, string>> mInputs = new List<KeyValuePair<string, string>>();
            mInputs.Add(new KeyValuePair<string, string>("expression", filterString));
            mInputs.Add(new KeyValuePair<string, string>("bldgNum", bldg));

            var d = await REST.GetJSON<TeacherItems>("FindTeachers", mInputs);

            // A missing statusCode becomes "Error", which is then passed to CheckStatus like any
            // other status.
            var status = "Error";
            if (d.statusCode != null)
            {
                status = d.statusCode.ToString();
            }

            var checkStatus = REST.CheckStatus(status);

            // Rows are returned only when CheckStatus accepts the status and dt_Data is present;
            // every other path yields null.
            if (checkStatus)
            {
                if (d.dt_Data != null)
                {
                    return d.dt_Data;
                }
            }
            return null;
        }

        private async void OnLoadTeachers(App sender)
        {
            await FilterString("");
        }

        /// <summary>
        /// Response shape read by GetJSON: a status code plus the array of teacher rows.
        /// </summary>
        public class TeacherItems
        {
            public string statusCode { get; set; }
            public Teachers[] dt_Data { get; set; }
        }

        /// <summary>
        /// One teacher row; TeacherPhoto holds base64 text, and an empty value selects the
        /// placeholder image.
        /// </summary>
        public class Teachers
        {
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string TeacherName { get; set; }
            public string TeacherEmail { get; set; }
            public string TeacherPhoto { get; set; }

        }


        public class TeachersItemTemplate : ViewCell
        {
            public TeachersItemTemplate()
            {

                Image photo = new Image()
                {
                    HeightRequest = 95,
                    WidthRequest = 64
                };

                photo.SetBinding(Image.SourceProperty, "TeacherPhoto");

                // Rerun whenever the cell gets a new item, since cells are reused; the photo
                // source is rebuilt from TeacherPhoto instead of relying on the binding set above.
                photo.BindingContextChanged += (sender, e) =>
                {
                    base.OnBindingContextChanged();
                    if (BindingContext != null) //check if the item deleting i the list
                    {


                        // Read through dynamic, so any bound object with a TeacherPhoto member
                        // works; a null value would fail on Length.
                        string ImageString = ((dynamic)BindingContext).TeacherPhoto;

                        if (ImageString.Length > 0)
                        {
                            byte[] photoBytes = Convert.FromBase64String(ImageString);
                            // The factory opens a new MemoryStream over the decoded bytes on every
                            // read, since one stream can be consumed only once.
                            photo.Source = ImageSource.FromStream(() => { return new MemoryStream(photoBytes); });
                        }
                        else
                        {
                            photo.Source = ImageSource.FromFile("NoPhoto.png");
                        }
                    }
                    else
                    {
                        // With no item bound, the cell falls back to the placeholder so it does
                        // not keep the previous teacher's photo.
                        photo.Source = ImageSource.FromFile("NoPhoto.png");
                    }
                };


                Label lbl_Name = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Styles.ZENRETIX_Blue,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Large),
                    FontFamily = Styles.ZENRETIXFontFmaily(true),
                    LineBreakMode = LineBreakMode.TailTruncation,

                };
                lbl_Name.SetBinding(Label.TextProperty, "TeacherName");

                Label lbl_Email = new Label()
                {
                    TextColor = Styles.ZENRETIX_Blue,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = WelviVan.Style.SizeHelper.sizeFont(NamedSize.Medium),
                    FontAttributes = FontAttributes.Bold,
                    FontFamily = Styles.ZENRETIXFontFmaily(false),
                };
                lbl_Email.SetBinding(Label.TextProperty, "TeacherEmail");

                var stackName = new StackLayout
                {
                    Padding = new Thickness(10, 0, 0, 0),
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Orientation = StackOrientation.Vertical
                };

                stackName.Children.Add(lbl_Name);
                stackName.Children.Add(lbl_Email);


                var RootLayout = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal
                };
                RootLayout.Children.Add(photo);
                RootLayout.Children.Add(stackName);

                View = RootLayout;



            }

        }
    }
}
