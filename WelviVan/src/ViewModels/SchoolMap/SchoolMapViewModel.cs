/*
 * Loads the map file for one building record. After a caller sets Model and awaits LoadSchoolMap,
 * a positive map file ID becomes a download address that is passed to the inherited LoadData
 * overload that takes a URL; any other ID sets the no-file flags. IsData reports whether a map was
 * loaded, and any exception is swallowed by the empty catch, leaving the flags unchanged.
 */
using Acr.UserDialogs;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Resources;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WelviVan.ViewModels.SchoolMap
{
    public class SchoolMapViewModel : BaseViewModel
    {
        BuildingDataCommon _Model;
        public BuildingDataCommon Model
        {
            get { return _Model; }
            set
            {
                _Model = value;
                OnPropertyChanged(nameof(Model));
            }
        }

      

        bool _isBuildingDataLoaded;
        public bool IsBuildingDataLoaded
        {
            get { return _isBuildingDataLoaded; }
            set
            {
                _isBuildingDataLoaded = value;
                OnPropertyChanged(nameof(IsBuildingDataLoaded));
            }
        }

        bool _IsData;
        public bool IsData
        {
            get { return _IsData; }
            set
            {
                _IsData = value;
                OnPropertyChanged(nameof(IsData));
            }
        }
          
        public SchoolMapViewModel()
        {

        }

        public async Task LoadSchoolMap()
        {
            try
            {
                var Building = Model;

                SchoolName = Building.SchoolName;

                if (Model != null)
                {
                    string FileUrl = "";
                    // For example, MapFileID 7 gives .../ZENRETIX/mobileFiles/7 under the host in
                    // Settings.SiteUrlToken. An ID of 0 or below leaves FileUrl empty and leads to
                    // the no-file state. An ID that Convert.ToInt32 cannot parse throws into the
                    // catch.
                    if (Convert.ToInt32(Model.MapFileID) > 0)
                    {
                        FileUrl = $"https://{Settings.SiteUrlToken.ToString()}/ZENRETIX/mobileFiles/{Model.MapFileID}";
                    }

                    if (string.IsNullOrEmpty(FileUrl))
                    {
                        IsPdf = false;
                        IsImage = false;
                        IsNoFile = true;
                        IsData = false;
                        return;
                    }

                    // IsData turns true only when the awaited load returns without an exception.
                    await LoadData(FileUrl);
                    IsData = true;
                }  
                else
                { 
                    IsPdf = false;
                    IsImage = false;
                    IsNoFile = true;
                    IsData = false;
                    
                }
            }
            catch (Exception ex) { }
        }

    }
}
