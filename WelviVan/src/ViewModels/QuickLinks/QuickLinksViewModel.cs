/*
 * Turns one building's four custom link slots into a bindable list and opens a tapped link in the
 * system browser. The building is passed to the constructor. QuickLinksCommand copies the
 * building's school name and first URL, then calls GetQuickLinks, which builds QuickLinks and sets
 * the IsLink and IsLinkList pair that chooses between the list and the empty state. IsSelected
 * drives the tab highlight colors and re-raises change notices for the displayed values. A tapped
 * row arrives at OpenBrowserCommand as its QuickLinksModel, and its stored URL is validated before
 * the browser is launched.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace WelviVan.ViewModels.QuickLinks
{
    /// <summary>
    /// One school's list of up to four custom links, opened in the system browser.
    /// </summary>
    public class QuickLinksViewModel : BaseViewModel
    {

        /// <summary>
        /// Set only by the two-argument constructor and never replaced afterwards. With the
        /// parameterless constructor it stays null, and QuickLinksCommand fails on its first read
        /// of it.
        /// </summary>
        public readonly BuildingDataCommon Model;

        public QuickLinksViewModel()
        {

        }

        public QuickLinksViewModel(Page page, BuildingDataCommon data = null) : base(page)
        {
            Model = data;
        }

        bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
                // SchoolName and QuickLinks are raised too, so a tab that becomes selected
                // re-reads values the command may have filled in since it was last shown.
                OnPropertyChanged(nameof(SchoolName));
                OnPropertyChanged(nameof(QuickLinks));
                OnPropertyChanged(nameof(IsSelectedTextColor));
                OnPropertyChanged(nameof(IsSelectedBoxColor));

            }
        }

        /// <summary>
        /// Both flags start false, so neither the list nor the empty-state view is flagged until
        /// GetQuickLinks has run once.
        /// </summary>
        bool _IsLink;

        public bool IsLink
        {
            get { return _IsLink; }
            set
            {
                _IsLink = value;
                OnPropertyChanged(nameof(IsLink));
            }
        }

        bool _IsLinkList;
        public bool IsLinkList
        {
            get { return _IsLinkList; }
            set
            {
                _IsLinkList = value;
                OnPropertyChanged(nameof(IsLinkList));
            }
        }

        /// <summary>
        /// Computed on every read from IsSelected. They have no setters, so the IsSelected setter
        /// raises their change notices.
        /// </summary>
        public Color IsSelectedTextColor => (IsSelected) ? Styles.ZENRETIX_Yellow : Color.White;

        public Color IsSelectedBoxColor => (IsSelected) ? Styles.ZENRETIX_Yellow : Color.Transparent;

       

        string _Website;
        public string Website
        {
            get { return _Website; }
            set
            {
                _Website = value;
                OnPropertyChanged(nameof(Website));
            }
        }

        /// <summary>
        /// Starts as an empty collection, so a bound list has a non-null source before the command
        /// first runs.
        /// </summary>
        ObservableCollection<QuickLinksModel> _quickLinks = new ObservableCollection<QuickLinksModel>();

        public ObservableCollection<QuickLinksModel> QuickLinks
        {
            get { return _quickLinks; }
            set
            {
                _quickLinks = value;
                OnPropertyChanged(nameof(QuickLinks));
            }
        }

        Command _quickLinksCommand;
        /// <summary>
        /// Built once and cached in the field, so every binding shares one Command instance.
        /// </summary>
        public ICommand QuickLinksCommand =>
            _quickLinksCommand ?? (_quickLinksCommand = new Command(() =>
            {                
                var Building = Model;
                SchoolName = Building.SchoolName;
                // Website always shows the first custom URL, even when that link is left out of
                // the list below.
                Website = Building.CustomLinkURL1;
                // Website is assigned before this call, so it is updated even when the list build
                // fails and its catch drops the error.
                GetQuickLinks(Building);


            }));

        /// <summary>
        /// Builds the list from link slots 1 to 4 in order, and keeps a slot only when both its
        /// description and its URL are non-empty.
        /// </summary>
        public void  GetQuickLinks(BuildingDataCommon buildingDataCommon)
        {
            // Any exception in the list build, such as a null buildingDataCommon, is caught and
            // dropped before QuickLinks is replaced. The list and both flags then keep their
            // previous values.
            try
            {
                ObservableCollection<QuickLinksModel> items = new ObservableCollection<QuickLinksModel>();
                if (!String.IsNullOrEmpty(buildingDataCommon.CustomLinkDescription1) &&
                    !String.IsNullOrEmpty(buildingDataCommon.CustomLinkURL1))
                {
                    string CtmLinks = buildingDataCommon.CustomLinkURL1;
                    if (buildingDataCommon.CustomLinkURL1.Contains("https://"))
                    {
                        CtmLinks = buildingDataCommon.CustomLinkURL1.Replace("https://", "");
                    }
                    else
                    {
                        CtmLinks = buildingDataCommon.CustomLinkURL1.Replace("http://", "");
                    }
                    items.Add(new QuickLinksModel()
                    {
                        Description = buildingDataCommon.CustomLinkDescription1,
                        FormattedLinks = CtmLinks,
                        Links = buildingDataCommon.CustomLinkURL1,
                    });
                }
                // Slots 2 to 4 repeat the slot 1 rule independently, so empty slots leave no gaps.
                // With only slots 2 and 4 filled, the list holds two items, with slot 2 first.
                if (!String.IsNullOrEmpty(buildingDataCommon.CustomLinkDescription2) &&
                    !String.IsNullOrEmpty(buildingDataCommon.CustomLinkURL2))
                {
                    string CtmLinks = buildingDataCommon.CustomLinkURL2;
                    if (buildingDataCommon.CustomLinkURL2.Contains("https://"))
                    {
                        CtmLinks = buildingDataCommon.CustomLinkURL2.Replace("https://", "");
                    }
                    else
                    {
                        CtmLinks = buildingDataCommon.CustomLinkURL2.Replace("http://", "");
                    }
                    items.Add(new QuickLinksModel()
                    {
                        Description = buildingDataCommon.CustomLinkDescription2,
                        FormattedLinks = CtmLinks,
                        Links= buildingDataCommon.CustomLinkURL2,
                    });
                }
                if (!String.IsNullOrEmpty(buildingDataCommon.CustomLinkDescription3) &&
                    !String.IsNullOrEmpty(buildingDataCommon.CustomLinkURL3))
                {
                    string CtmLinks = buildingDataCommon.CustomLinkURL3;
                    if (buildingDataCommon.CustomLinkURL3.Contains("https://"))
                    {
                        CtmLinks = buildingDataCommon.CustomLinkURL3.Replace("https://", "");
                    }
                    else
                    {
                        CtmLinks = buildingDataCommon.CustomLinkURL3.Replace("http://", "");
                    }
                    items.Add(new QuickLinksModel()
                    {
                        Description = buildingDataCommon.CustomLinkDescription3,
                        FormattedLinks = CtmLinks,
                        Links = buildingDataCommon.CustomLinkURL3,
                    });
                }
                if (!String.IsNullOrEmpty(buildingDataCommon.CustomLinkDescription4) &&
                    !String.IsNullOrEmpty(buildingDataCommon.CustomLinkURL4))
                {
                    string CtmLinks = buildingDataCommon.CustomLinkURL4;
                    if (buildingDataCommon.CustomLinkURL4.Contains("https://"))
                    {
                        CtmLinks = buildingDataCommon.CustomLinkURL4.Replace("https://", "");
                    }
                    else
                    {
                        CtmLinks = buildingDataCommon.CustomLinkURL4.Replace("http://", "");
                    }
                    items.Add(new QuickLinksModel()
                    {
                        Description = buildingDataCommon.CustomLinkDescription4,
                        FormattedLinks= CtmLinks,
                        Links = buildingDataCommon.CustomLinkURL4,
                    });
                }

                // The whole collection is replaced rather than changed in place, so bound lists
                // refresh through the property change.
                QuickLinks = items;
                // IsLink and IsLinkList are always opposites; IsLink is true when there are no
                // links to show.
                if (items == null || items.Count == 0)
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
            catch (Exception ex) { }
        }

        public ICommand OpenBrowserCommand
        {
            get
            {
                // A new Command is returned on every get; the tapped QuickLinksModel arrives as
                // the command parameter.
                return new Command<QuickLinksModel>(async (QuickLinksModel model) =>
                {
                    await OpenBrowserCommandAsync(model);
                });

            }
        }
        /// <summary>
        /// Called with the tapped row. A null row, a bad URI or a failed browser launch throws
        /// inside the try and is caught and dropped.
        /// </summary>
        async Task OpenBrowserCommandAsync(QuickLinksModel linksModel)
        {
            try
            {
                // Only absolute, well-formed URLs are opened; anything else is ignored without
                // telling the user.
                if (IsValidUrl(linksModel))
                {
                    // The trim happens only after validation, so a link with leading or trailing
                    // spaces has already failed the check above.
                    Uri uri = new Uri(linksModel.Links.Trim());
                    // SystemPreferred asks Xamarin.Essentials for the platform's in-app browser
                    // view where one exists. The toolbar and control colors are requests the
                    // platform may not honour.
                    await Browser.OpenAsync(uri, new BrowserLaunchOptions()
                    {
                        LaunchMode = BrowserLaunchMode.SystemPreferred,
                        TitleMode = BrowserTitleMode.Show,
                        PreferredToolbarColor = System.Drawing.Color.AliceBlue,
                        PreferredControlColor = System.Drawing.Color.Violet
                    });
                }
            }
            catch (Exception ex)
            { }

        }
        private bool IsValidUrl(QuickLinksModel linksModel)
        {
            return Uri.IsWellFormedUriString(linksModel.Links, UriKind.Absolute);
        }

        
    }
}
