/*
 * Loads food-service menu links from a REST endpoint, keeps either the breakfast or the lunch
 * entries in a bindable collection, and opens a chosen link in the device browser. LoadMenuData
 * refills MenuLinks in place and sets IsLink and IsLinkList to opposite values, depending on
 * whether any entries matched. OpenBrowserCommand receives a LunchMenuModel from the view, checks
 * its address and launches the browser. Because the collection is cleared and refilled rather than
 * replaced, bindings to it see each new load.
 */
using WelviVan.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Point = System.Drawing.Point;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace WelviVan.ViewModels.LunchMenu
{
    public class MenuContainerViewModel : BaseViewModel
    {
        /// <summary>
        /// Two fixed labels, breakfast first, then lunch.
        /// </summary>
        public List<string> MenuItems = new List<string>() { "BREAKFAST", "LUNCH" };
        private Command _openBrowserCommand;
        
        public MenuContainerViewModel()
        {
            
        }
        public string DataNotAvailable
        {
            get { return Resources.AppResources.Menuisnotavailable; }
        }

        /// <summary>
        /// Starts as an empty collection, so it is empty rather than null before the first load.
        /// </summary>
        private ObservableCollection<LunchMenuModel> _menuLinks = new ObservableCollection<LunchMenuModel>();
        public ObservableCollection<LunchMenuModel> MenuLinks
        { get { return _menuLinks; } set { _menuLinks = value; OnPropertyChanged("MenuLinks"); } }

        private bool _IsLink;
        public bool IsLink
        {
            get { return _IsLink; }
            set { _IsLink = value; OnPropertyChanged("IsLink"); }
        }
        private bool _IsLinkList;
        public bool IsLinkList
        {
            get { return _IsLinkList; }
            set { _IsLinkList = value; OnPropertyChanged("IsLinkList"); }
        }
        /// <summary>
        /// Replaces the contents of MenuLinks with the links of the chosen type; on a
        /// failed status the list and flags keep their earlier state.
        /// </summary>
        public async Task LoadMenuData(bool isBreakfast = false)
        {
            try
            {
                // RESTModel is resolved through the Forms DependencyService on every call, and the
                // JSON is requested for the LoadFoodServiceMenus action.
                var rest = DependencyService.Resolve<RESTModel>();
                var returnObj = await rest.GetJSONLunchMenu<MenuModelResponce>("LoadFoodServiceMenus");
                // A missing status code falls back to the text "Error", which is then passed to
                // CheckStatus in place of the server's code.
                var statusCode = "Error";
                if (returnObj.statusCode != null)
                {
                    statusCode = returnObj.statusCode.ToString();
                }
                if (rest.CheckStatus(statusCode) && returnObj.dt_Data != null)
                {
                    MenuLinks.Clear();
                    foreach (var item in returnObj.dt_Data)
                    {
                        // A breakfast load keeps only entries whose MenuType is 1, and a lunch
                        // load keeps only MenuType 0; entries of any other type are skipped in
                        // both cases.
                        if (isBreakfast)
                        {
                            if (item.MenuType == 1)
                            {
                                var formattedLInks = item.MenuUrl;
                                if (item.MenuUrl.Contains("https://"))
                                {
                                    formattedLInks = item.MenuUrl.Replace("https://", "");
                                }
                                else
                                {
                                    formattedLInks = item.MenuUrl.Replace("http://", "");
                                }
                                MenuLinks.Add(new LunchMenuModel
                                {
                                    MenuName = item.MenuName,
                                    MenuUrl = item.MenuUrl,
                                    FormattedLinks = formattedLInks,
                                    AutoSequenceId = item.AutoSequenceId,
                                    MenuType = item.MenuType,
                                    UpdateDate = item.UpdateDate
                                });
                            }
                        }
                        else
                        {
                            if (item.MenuType == 0)
                            {
                                var formattedLInks = item.MenuUrl;
                                if (item.MenuUrl.Contains("https://"))
                                {
                                    formattedLInks = item.MenuUrl.Replace("https://", "");
                                }
                                else
                                {
                                    formattedLInks = item.MenuUrl.Replace("http://", "");
                                }
                                MenuLinks.Add(new LunchMenuModel
                                {
                                    MenuName = item.MenuName,
                                    MenuUrl = item.MenuUrl,
                                    FormattedLinks = formattedLInks,
                                    AutoSequenceId = item.AutoSequenceId,
                                    MenuType = item.MenuType,
                                    UpdateDate = item.UpdateDate
                                });
                            }
                        }

                    }
                    // With no matching entries, the single-link state is shown; with one or more,
                    // the list is shown. The two flags are always set to opposite values here.
                    if (MenuLinks.Count == 0)
                    {
                        IsLinkList = false;
                        IsLink = true;
                    }
                    else
                    {
                        IsLinkList = true;
                        IsLink = false;
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        public ICommand OpenBrowserCommand
        {
            get
            {
                // A new command is created on each read, and its parameter is the tapped
                // LunchMenuModel.
                return new Command<LunchMenuModel>(async (LunchMenuModel model) =>
                {
                    await OpenBrowserCommandAsync(model);
                });
            }
        }
        private async Task OpenBrowserCommandAsync(LunchMenuModel menulink)
        {
            try
            {
                // The untrimmed address must be an absolute, well-formed URI. Only then is the
                // trimmed address turned into a Uri and opened; an address that fails the check is
                // ignored without feedback.
                if (IsValidUrl(menulink))
                {
                    var browserUrl = new Uri(menulink.MenuUrl.Trim());
                    // SystemPreferred uses the platform's in-app browser where one is available;
                    // the page title is hidden, and the toolbar and control colours are set.
                    await Browser.OpenAsync(browserUrl, new BrowserLaunchOptions
                    {
                        LaunchMode = BrowserLaunchMode.SystemPreferred,
                        TitleMode = BrowserTitleMode.Hide,
                        PreferredToolbarColor = System.Drawing.Color.AliceBlue,
                        PreferredControlColor = System.Drawing.Color.Violet
                    });
                }
            }
            catch (Exception ex)
            {

            }
        }
        private bool IsValidUrl(LunchMenuModel menulink)
        {
            return Uri.IsWellFormedUriString(menulink.MenuUrl, UriKind.Absolute);
        }
    }
}
