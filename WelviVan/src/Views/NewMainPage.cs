/*
 * Builds the main tabbed screen: a student header from StudentDataCommon at the top, a content
 * area that holds one tab view at a time, and a bottom bar of five icon tabs. Tapping a tab calls
 * SwitchPage with that tab's label text. SwitchPage empties the content area, adds a new view for
 * the tab, records the choice in App.MainApp_Page and dims the other tabs. The constructor reopens
 * the tab stored in App.MainApp_Page, so a newly created page returns to the last tab selected.
 */
using WelviVan.Helpers;
using WelviVan.Style;
using Xamarin.Forms;
namespace WelviVan.Views
{
	public class NewMainPage : Views.MainApp.Base.BaseContentPage
	{
		StudentDataCommon studentDataCommon;
		StackLayout PageTabStack;
		StackLayout tab1Layout;
		StackLayout tab2Layout;
		StackLayout tab3Layout;
		StackLayout tab4Layout;
		StackLayout tab5Layout;
		WaitingOverlay waitingOverlay;
		public NewMainPage()
		{
			waitingOverlay = new WaitingOverlay();
			studentDataCommon = new StudentDataCommon();
			StackLayout studentHeader = studentDataCommon.StudentDemosHeader();
			this.BackgroundColor = Styles.ZENRETIX_White;
			// The grid has one fixed 50-unit row; the five tabs go into columns 0 to 4 below.
			var tabGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Padding = new Thickness(0, 0, 0, 20),
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(50) }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				},
			};

			// Each label text is also the key SwitchPage matches on. Renaming a tab here without
			// changing its case there sends taps on it to the Dashboard default.
			tab1Layout = MainTabs("Dashboard", Styles.DashboardIcon);
			tab2Layout = MainTabs("Academics", Styles.AcademicsIcon);
			tab3Layout = MainTabs("Attendance", Styles.AttendanceIcon);
			tab4Layout = MainTabs("Activities", "football.png");
			tab5Layout = MainTabs("More", "menu.png");

			tabGrid.Children.Add(tab1Layout, 0, 0);
			tabGrid.Children.Add(tab2Layout, 1, 0);
			tabGrid.Children.Add(tab3Layout, 2, 0);
			tabGrid.Children.Add(tab4Layout, 3, 0);
			tabGrid.Children.Add(tab5Layout, 4, 0);
            
			#region Stack Pages
			// This holds only the current tab's view; SwitchPage clears and refills it.
			PageTabStack = new StackLayout
			{
				Padding = new Thickness(0, 0, 0, 0),
				Spacing = 0,
				BackgroundColor = Styles.ZENRETIX_White,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Orientation = StackOrientation.Vertical
			};

			// The bottom bar is a 2-unit light gray rule followed by the tab grid.
			StackLayout BottomBar = new StackLayout
			{
				Padding = new Thickness(0, 0, 0, 0),
				Spacing = 0,
				BackgroundColor = Styles.ZENRETIX_Blue,
				VerticalOptions = LayoutOptions.End,
				Children =
				{
					new BoxView
					{
						HeightRequest = 2,
						BackgroundColor = Styles.ZENRETIX_Light_Gray,
						HorizontalOptions = LayoutOptions.FillAndExpand
					}
				}
			};

			BottomBar.Children.Add(tabGrid);
            
			StackLayout MainStack = new StackLayout
			{
				Padding = new Thickness(0, 0, 0, 0),
				Spacing = 0,
				BackgroundColor = Styles.ZENRETIX_White,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical,
				Children =
				{
					studentHeader,
					PageTabStack,
					BottomBar
				}
			};

			// SwitchPage must run only after PageTabStack and all five tab layouts exist, because
			// it adds to PageTabStack and sets each tab's opacity.
			if(App.MainApp_Page != null)
			{
				SwitchPage(App.MainApp_Page);
			}
			else
			{
				SwitchPage("Dashboard");
			}
			#endregion
			// On screens larger than SizeHelper.LargeScreen in both directions, the first row
			// is resized to fit the larger tabs.
			if(App.ScreenWidth > SizeHelper.LargeScreen && App.ScreenHeight > SizeHelper.LargeScreen)
			{
				tabGrid.RowDefinitions[0].Height = GridLength.Auto;
			}
			this.Content = MainStack;
		}

		/// <summary>
		/// Each call builds a new view instance rather than reusing one, and sets the chosen tab to
		/// opacity 1 and the rest to 0.5. For example, SwitchPage("Attendance") adds a
		/// MainAttendanceView, leaves tab3Layout at 1 and sets the other four to 0.5.
		/// </summary>
		public void SwitchPage(string selectedTab)
		{
			int pStuIndex = App.pStuIndex;
			// Removing the previous tab's view keeps only one tab view in the content area.
			if(PageTabStack.Children.Count > 0)
			{
				PageTabStack.Children.Clear();
			}
			#region Select Tab
			switch(selectedTab)
			{
				case "Dashboard":
					App.MainApp_Page = "Dashboard";
					// The refresh message goes out with the App instance as sender before the new
					// dashboard view is added.
					MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "RefreshDashBoard");
					PageTabStack.Children.Add(new MainDashBoardView());
					tab1Layout.Opacity = 1;
					tab2Layout.Opacity = 0.5;
					tab3Layout.Opacity = 0.5;
					tab4Layout.Opacity = 0.5;
					tab5Layout.Opacity = 0.5;
					break;
				case "Academics":
					App.MainApp_Page = "Academics";
					PageTabStack.Children.Add(new MainAcademicsView());
					tab1Layout.Opacity = 0.5;
					tab2Layout.Opacity = 1;
					tab3Layout.Opacity = 0.5;
					tab4Layout.Opacity = 0.5;
					tab5Layout.Opacity = 0.5;
					break;
				case "Attendance":
					App.MainApp_Page = "Attendance";
					PageTabStack.Children.Add(new MainAttendanceView());
					tab1Layout.Opacity = 0.5;
					tab2Layout.Opacity = 0.5;
					tab3Layout.Opacity = 1;
					tab4Layout.Opacity = 0.5;
					tab5Layout.Opacity = 0.5;
					break;
				case "Activities":
					App.MainApp_Page = "Activities";
					PageTabStack.Children.Add(new MainActivitiesView());
					tab1Layout.Opacity = 0.5;
					tab2Layout.Opacity = 0.5;
					tab3Layout.Opacity = 0.5;
					tab4Layout.Opacity = 1;
					tab5Layout.Opacity = 0.5;
					break;
				case "More":
					App.MainApp_Page = "More";
					PageTabStack.Children.Add(new MainMoreView());
					tab1Layout.Opacity = 0.5;
					tab2Layout.Opacity = 0.5;
					tab3Layout.Opacity = 0.5;
					tab4Layout.Opacity = 0.5;
					tab5Layout.Opacity = 1;
					break;
				// Any other value, null included, falls back to the Dashboard and stores
				// "Dashboard", so the next page created also opens there.
				default: //Dashboard page
					App.MainApp_Page = "Dashboard";
					MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "RefreshDashBoard");
					PageTabStack.Children.Add(new MainDashBoardView());
					tab1Layout.Opacity = 1;
					tab2Layout.Opacity = 0.5;
					tab3Layout.Opacity = 0.5;
					tab4Layout.Opacity = 0.5;
					tab5Layout.Opacity = 0.5;

					break;
			}
			#endregion
		}

		/// <summary>
		/// Builds one tab with an icon above a small label on the blue bar, and a tap handler that
		/// passes TabText to SwitchPage.
		/// </summary>
		public StackLayout MainTabs(string TabText, string TabIcon)
		{
			var tabImg = new Image
			{
				Source = TabIcon,
				HeightRequest = 25
			};

			var tabStack = new StackLayout
			{
				Spacing = 0,
				Padding = new Thickness(0, 10, 0, 10),
				BackgroundColor = Styles.ZENRETIX_Blue,
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Children =
				{
					tabImg,
					new Label
					{
						Text = TabText,
						TextColor = Styles.ZENRETIX_White,
						FontFamily = Styles.ZENRETIXFontFmaily(false),
						FontSize = SizeHelper.sizeFont(NamedSize.Micro)
					}
				}
			};
			var tabGesture = new TapGestureRecognizer();

			// The overlay is shown before the switch and hidden after SwitchPage returns, all
			// within this one handler.
			tabGesture.Tapped += (sender, e) =>
			{
				waitingOverlay.ShowLoading();
				SwitchPage(TabText);
				waitingOverlay.HideLoading();
			};

			tabStack.GestureRecognizers.Add(tabGesture);

			// This is the same large-screen test as the constructor's row resize. The icon grows
			// from 25 to 50 units, and the Auto row height set there makes room for it.
			if(App.ScreenWidth > SizeHelper.LargeScreen && App.ScreenHeight > SizeHelper.LargeScreen)
			{
				tabImg.HeightRequest = 50;
			}



			return tabStack;
		}
	}
}
