/*
 * Holds app-wide static state that pages share (device tokens, selected students, teacher and
 * lunch lists, language preference) and builds the tab header view. The header is a Grid whose
 * bottom line and title bind through RelativeBindingSource.TemplatedParent to Text and IsSelected.
 * It therefore only works inside a control template whose templated parent exposes those
 * properties. Every resource key it reads must exist in the application resources.
 */
using System;
using System.Collections.ObjectModel;

using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Resources;

using Plugin.Settings;
using Plugin.Settings.Abstractions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan
{
#pragma warning disable XAML0009 // Missing DataType in non-design-time DataTemplates
#pragma warning disable RECS0018
	public partial class App : Application

	{
        /*--> application version number change here */
        /*--> Please update version code in Project -> Building -> Version  */

        public static double Mobile_API_Ver = 1.0;  /*--> application.Mobile_API_Ver data should be EQUAL version of WEBAPPLICATION.Mobile_API_Ver  eg App.Mobile_API_Ver = WEBAPPLICATION.Mobile_API_Ver */

        /// <summary>
        /// Both tokens are read from the same stored setting when the type is initialised, so they
        /// start out equal.
        /// </summary>
        public static string DeviceToken = Helpers.Settings.OrigDeviceIDToken.ToString();
        public static string OldDeviceToken = Helpers.Settings.OrigDeviceIDToken.ToString();
        /// <summary>
        /// Starts as an empty array rather than null, so readers can enumerate it before any
        /// selection is made.
        /// </summary>
        public static StudentsOfParent[] SelectedStudents = { };
        public static ObservableCollection<TeacherData> TeachersList = new ObservableCollection<TeacherData>();
        public static ObservableCollection<LunchModel> LunchList = new ObservableCollection<LunchModel>();
        public static string LanguagePreference = "en";
        public App()
		{
			InitializeComponent();

        }

        internal static View CreateTabHeaderView()
        {
            // Indexing Resources throws if a key is missing, and each cast assumes the stored
            // value is a Color or a string.
            var resources = Current.Resources;

            var tabHeader = new Grid
            {
                BackgroundColor = (Color)resources["TabBGColor"],
                HeightRequest = 80d
            };

            var selectionLine = new BoxView
            {
                BackgroundColor = (Color)resources["orange"],
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 2d
            };
            // The 2-unit line sits at the bottom of the 80-unit header and shows only while the
            // templated parent's IsSelected is true.
            selectionLine.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsSelected", source: RelativeBindingSource.TemplatedParent));
            tabHeader.Children.Add(selectionLine);

            var title = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontFamily = (string)resources["Roboto500"],
                FontSize = 14d,
                CharacterSpacing = 0.75,
                HorizontalTextAlignment = TextAlignment.Center,
                MaxLines = 2,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                Margin = new Thickness(0d, 2d, 0d, 6d)
            };
            title.SetBinding(Label.TextProperty,
                new Binding("Text", source: RelativeBindingSource.TemplatedParent));
            // The resource converter maps the boolean IsSelected to the title's text colour.
            title.SetBinding(Label.TextColorProperty,
                new Binding("IsSelected",
                    converter: (IValueConverter)resources["booleanOrangeConverter"],
                    source: RelativeBindingSource.TemplatedParent));
            tabHeader.Children.Add(title);

            // A new Grid is built on each call, so each tab gets its own instance.
            return tabHeader;
        }

    }
}
