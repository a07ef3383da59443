/*
 * Loads the bell schedule file for one building record. A caller sets Model and then awaits
 * LoadData, which builds a download address from the record's bell file ID and hands it to the
 * inherited LoadData overload that takes a URL. When there is no ID, it sets the no-file flags
 * instead. IsData tells the view whether a file was loaded, and a loading dialog is shown while
 * the attempt runs.
 */
using Acr.UserDialogs;
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Resources;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WelviVan.ViewModels.SchoolBellSchedule
{
    public class SchoolBellScheduleViewModel : BaseViewModel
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

        public string DataNotAvailable
        {
            get => AppResources.No_Data_Available;
        }

        public SchoolBellScheduleViewModel()
        {

        }

        /// <summary>
        /// Model must be set before this is called, because SchoolName is read from it before the
        /// try block.
        /// </summary>
        public async Task LoadData()
        {
            var Building = Model;


            SchoolName = Building.SchoolName;

            string FileUrl = string.Empty;
            try
            {
                UserDialogs.Instance.ShowLoading();

                if (Model != null)
                {
                    
                    // Only a positive ID yields a URL. For example, ID 15 gives
                    // .../ZENRETIX/mobileFiles/15 under the host in Settings.SiteUrlToken, while 0
                    // leaves FileUrl empty and leads to the no-file state below.
                    if (Convert.ToInt32(Model.BellFileID) > 0)
                    {
                        FileUrl = $"https://{Settings.SiteUrlToken.ToString()}/ZENRETIX/mobileFiles/{Model.BellFileID}";
      
                    }

                    if (string.IsNullOrEmpty(FileUrl)) {
                        IsPdf = false;
                        IsImage = false;
                        IsNoFile = true;
                        IsData = false;
                        return;
                    }

                    // IsData turns true only after the awaited load returns without throwing; an
                    // exception skips this line and IsData keeps its previous value.
                    await LoadData(FileUrl);
                    IsData = true;
                }       
                else
                {
                    IsPdf = false;
                    IsImage = false;
                    IsNoFile = true;
                    IsData = false;
                    return;
                }

                
            }
            catch (Exception ex) { return; }
            finally
            {
                // Runs on every exit from the try, including both early returns and the swallowed
                // exception, so the dialog shown above is hidden on each path.
                UserDialogs.Instance.HideLoading();
            }
        }

    }

}
