/*
 * Backs the side menu: it holds a fixed list of nine entries, each pairing an icon name, a
 * localized title and a MenuType, and it shows the school name and family name read once at
 * construction. Choosing an entry becomes navigation: the entry's MenuType is cast to int and
 * handed to the root master page. Logout asks for confirmation first. On confirmation it clears
 * the stored login key and the biometric prompt flag, then replaces the whole main page with the
 * login page.
 */
using System;
using System.Collections.ObjectModel;
using WelviVan.Models;
using Xamarin.Forms;
using System.Threading.Tasks;
using WelviVan.Views.MainApp;
using WelviVan.Helpers;
using Device = Xamarin.Forms.Device;
using WelviVan.Resources;
using WelviVan.Views.MainApp.Login;

namespace WelviVan.ViewModels.MainApp
{
    public class MenuViewModel : BaseViewModel
    {
        public MenuViewModel(Page page) : base(page)
        {
            Icon = "menu.png";
            Title = "Menu";
            SchoolName = Settings.SchoolNameToken;
            FamilyName = App.familyName;
        }

        /// <summary>
        /// This is re-read from Application.Current.MainPage on every access. The "as" cast yields
        /// null when the main page is not a MainMasterPage, so NavigateMenu expects the master page
        /// to be showing.
        /// </summary>
        MainMasterPage RootPage => Application.Current.MainPage as MainMasterPage;

        /// <summary>
        /// List order is display order. The titles are read from AppResources when the view model
        /// is created, so a language change shows only in a new instance.
        /// </summary>
        ObservableCollection<MenuModel> _MenuList = new ObservableCollection<MenuModel>()
        {
            new MenuModel(){Icon= "MenuSchoolinfo",  Title =AppResources.School_information, MenuType = MenuType.SchoolInformation},
            new MenuModel(){Icon= "MenuSchoolMap",  Title =AppResources.School_Map,  MenuType =MenuType.SchoolMap },
            new MenuModel(){Icon= "MenuAlert",  Title =AppResources.School_Bell_Schedule, MenuType = MenuType.SchoolBellSchedule },
            new MenuModel(){Icon= "MenuCalendar",  Title =AppResources.School_Calendar,  MenuType = MenuType.SchoolCalendar },
            new MenuModel(){Icon= "MenuTeachers",  Title =AppResources.School_Teachers, MenuType = MenuType.Teachers },
            new MenuModel(){Icon= "MenuMoney",  Title =AppResources.MealBalance,  MenuType = MenuType.Lunch},
            new MenuModel(){Icon= "MenuMeal",  Title = AppResources.Menu,  MenuType = MenuType.Menu },            
            new MenuModel(){Icon= "MenuSettings",  Title = AppResources.Settings, MenuType = MenuType.Settings },
            new MenuModel(){Icon= "MenuQuickLinks",  Title = AppResources.Quick_Links, MenuType = MenuType.QuickLinks },
        };
        public ObservableCollection<MenuModel> MenuList
        {
            get { return _MenuList; }
            set
            {
                _MenuList = value;
                OnPropertyChanged(nameof(MenuList));
            }
        }

        MenuModel _SelectedMenuItemModel;

        /// <summary>
        /// The setter raises no PropertyChanged, so only bindings that write this value see its
        /// changes.
        /// </summary>
        public MenuModel SelectedMenuItemModel
        {
            get { return _SelectedMenuItemModel; }
            set
            {
                _SelectedMenuItemModel = value;
            }
        }

        public async Task NavigateMenu(MenuModel value)
        {
            // The enum's underlying integer is what NavigateFromMenu receives; for example,
            // SchoolMap passes whatever number MenuType assigns to it.
            await RootPage.NavigateFromMenu((int)value.MenuType);
        }

        string _familyName;
        public string FamilyName
        {
            get { return _familyName; }
            set
            {
                _familyName = value;
                OnPropertyChanged(nameof(FamilyName));
            }
        }

        Command logoutCommand;
        public Command LogoutCommand
        {
            get
            {
                // The command is built on first access and cached in the field, so every later
                // binding gets the same instance.
                return logoutCommand ?? (logoutCommand = new Command(async () => await ExecuteLogoutCommand()));
            }
        }

        async Task ExecuteLogoutCommand()
        {
            // DisplayAlert returns true only when the "Yes" button is tapped; "No" leaves
            // everything as it was.
            if (await Page.DisplayAlert("Logout", "Say goodbye?", "Yes", "No"))
            {
                // Stored UserCredentials and the biometric enrollment flag are left in place. The
                // biometric button on the login page can therefore still replay the saved
                // credentials.
                Settings.AuthLoginKeyToken = string.Empty;
                Settings.ShouldShowBioMetricPrompt = false;
                Application.Current.MainPage = new UserLoginPage();
            }
        }
    }    
}
