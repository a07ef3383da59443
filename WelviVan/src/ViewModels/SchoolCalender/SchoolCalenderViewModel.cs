/*
 * Loads the school calendar for one building record. After a caller sets Model and awaits
 * LoadData, the calendar value becomes a download address and is passed to the inherited LoadData
 * overload that takes a URL; when the record flags the value as a URL, it is used as it stands.
 * IsDataLoaded and IsNoDataLoaded are set as an opposite pair, so the view shows either the
 * calendar or the no-data message. An exception is swallowed and leaves both flags as they were.
 */
using WelviVan.Helpers;
using WelviVan.Models;
using WelviVan.Resources;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WelviVan.ViewModels.SchoolCalender
{
    public class SchoolCalenderViewModel : BaseViewModel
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

        bool _isDataLoaded;
        public bool IsDataLoaded
        {
            get { return _isDataLoaded; }
            set
            {
                _isDataLoaded = value;
                OnPropertyChanged(nameof(IsDataLoaded));
            }
        }

        bool _isNoDataLoaded;
        public bool IsNoDataLoaded
        {
            get { return _isNoDataLoaded; }
            set
            {
                _isNoDataLoaded = value;
                OnPropertyChanged(nameof(IsNoDataLoaded));
            }
        }

        public string DataNotAvailable
        {
            get => AppResources.No_Data_Available;
        }

        public SchoolCalenderViewModel()
        {

        }

        /// <summary>
        /// Model must be set before this is called, because SchoolName is read from it outside any
        /// null check.
        /// </summary>
        public async Task LoadData()
        {
            var Building = Model;

            SchoolName = Building.SchoolName;

            string FileUrl = string.Empty;
            try
            {
                if (Model != null && !string.IsNullOrEmpty(Model.SchoolCalendar))
                {
                    // SchoolCalendar is taken as a file ID here; the URL is built only when
                    // the value is present.
                    FileUrl = $"https://{Settings.SiteUrlToken.ToString()}/ZENRETIX/mobileFiles/{Model.SchoolCalendar}";
                }

                // IsCalendarURL is read as an integer and then as a boolean. Any nonzero value,
                // such as 1, means SchoolCalendar already holds a full address, which replaces the
                // built one; 0 keeps the built one. A value Convert.ToInt32 cannot parse throws
                // and ends the load in the catch.
                if(Convert.ToBoolean(Convert.ToInt32(Model.IsCalendarURL)))
                {
                    FileUrl = Model.SchoolCalendar;
                }

                // Reached when the building has no calendar value; a null Model is dereferenced
                // above first, so in that case the exception path runs instead.
                if (FileUrl == string.Empty)
                {
                    IsDataLoaded = false;
                    IsNoDataLoaded = true;
                    return;
                }


                // Both flags change only after the awaited load finishes without an exception.
                await LoadData(FileUrl);
                IsDataLoaded = true;
                IsNoDataLoaded = false;
            }
            catch (Exception ex) { }
        }

    }
}
