/*
 * Builds the slide-out menu shown beside a RootPage: a logo, the stored user name in upper case, a
 * table of two menu cells and a logout button. Selected swaps the root page's detail area for the
 * chosen entry and then closes the menu. Of the cases it matches, only "Home" loads a page: a
 * NewMainPage wrapped in a NavigationPage. Logging out clears the stored login token and the
 * biometric prompt flag, then shows the login page.
 */
using WelviVan.Helpers;
using WelviVan.Style;
using Xamarin.Forms;

namespace WelviVan.Views
{
	public class MenuPage : Views.MainApp.Base.BaseContentPage
	{
		RootPage rootPage;
		TableView tableView;
		NavigationPage StudentData;
		NavigationPage MessageCenter;
		NavigationPage AppSettings;
		public ListView Menu { get; set; }

		public MenuPage(RootPage rootPage)
		{
            #region Initialize Menu Icon
			IconImageSource = Xamarin.Forms.ImageSource.FromFile("menu.png");
			Title = "menu";
            BackgroundColor = Styles.BackGroundColor;
			this.rootPage = rootPage;
            #endregion

            #region Start Menu Page

            #region Logout Button
			Button logoutbtn = new Button { Text = "Logout", TextColor = Color.White, BackgroundColor = Styles.FamilyButtonColor };
			// The token and the biometric flag are cleared first, so the login page opens with no
			// stored session. On Android the login page also replaces
			// Application.Current.MainPage, so the menu and root page stop being the app's main
			// page there.
			logoutbtn.Clicked += (sender, e) =>
			{
				Settings.AuthLoginKeyToken = string.Empty;
				Settings.ShouldShowBioMetricPrompt = false;
				Navigation.PushModalAsync(new WelviVan.Views.MainApp.Login.UserLoginPage());
				if(Device.RuntimePlatform == "Android")
				{
					Application.Current.MainPage = new WelviVan.Views.MainApp.Login.UserLoginPage();
				}
			};
			#endregion

			var menuPage = new StackLayout
			{
				Padding = new Thickness(10, 50, 10, 20),
				Spacing = 0,
				VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Styles.BackGroundColor,
				Children =
				{
					new Image
                    {
						Aspect = Aspect.AspectFit,
						HorizontalOptions = LayoutOptions.Center,
						VerticalOptions = LayoutOptions.Center,
						Scale = 0.75,
						Source = ImageSource.FromFile("Main_logo2.png"),
					},
					new Label
					{
						Text = Settings.UserNameToken.ToString().ToUpper(),
                        TextColor = Color.White,
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
					},
					(tableView = new MenuTableView
					{
						VerticalOptions = LayoutOptions.FillAndExpand,
						Root = new TableRoot
						{
							new TableSection
							{
								new MenuCell
								{
									Text = "Home",
									Host=this,
									ImageSrc = ImageSource.FromFile("home.png"),
								},
								new MenuCell
								{
									Text = "Settings",
									Host=this,
									ImageSrc = ImageSource.FromFile("Settings.png"),
								}
							},
						},
                        BackgroundColor = Styles.BackGroundColor,
					}),
					logoutbtn
				}
			};
           
			// iOS and Android get different table intents; on any other platform the intent keeps
			// the TableView default.
			switch(Device.RuntimePlatform)
			{
				case Device.iOS:
					tableView.Intent = TableIntent.Menu;
					break;
				case Device.Android:
					tableView.Intent = TableIntent.Data;
					break;
			}

			Content = menuPage;
            #endregion E
		}

		public void Selected(string item)
		{
			#region Menu Selections
			// The switch matches the exact item string. An unmatched item changes no detail page
			// but still closes the menu below.
			switch(item)
			{
				case "Home":
					StudentData = new NavigationPage(new NewMainPage()) { BarBackgroundColor = Styles.BackGroundColor, BarTextColor = Color.White };
                    StudentData.BackgroundColor = Styles.BackGroundColor;
					rootPage.Detail = StudentData;
					break;
				case "Student Data":
					break;
				case "Message Center":
					break;
				case "Settings":
					break;
				default:
					break;
			}
			#endregion
			// This runs for every item, so the flyout hides whether or not the detail page
			// changed.
			rootPage.IsPresented = false;
		}

		/// <summary>
		/// Returning true marks the back press as handled, which blocks back navigation while
		/// App.DoBack is false; otherwise the default handling runs.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			if(!App.DoBack)
			{
				return true;
			}
			return false;
		}
	}
}
