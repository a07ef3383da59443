/*
 * Calendar models where a week groups seven DayModel instances. Each day holds its items and
 * derives its background, text color and frame visibility from IsSelected and DataList.
 * WeekDataModel is one dated entry with title, detail, points and chapter text.
 */
using System;
using System.Collections.ObjectModel;
using WelviVan.ViewModels;
using Xamarin.Forms;

namespace WelviVan.Models
{
    public class DayModel<T> : BaseViewModel
    {
        public string DayName { get; set; }
        public DateTime SetDate { get; set; }
        public ObservableCollection<T> _DataList;
        public ObservableCollection<T> DataList
        {
            get => _DataList;
            set
            {
                // Notifies the computed properties as well, because bound views only re-read
                // StackBgColor, IsDataPresentColor and FrameIsVisible when told they changed.
                _DataList = value;
                OnPropertyChanged("DataList");
                OnPropertyChanged("StackBgColor");
                OnPropertyChanged("IsDataPresentColor");
                OnPropertyChanged("FrameIsVisible");
            }
        }
        public Color StackBgColor
        {
            get
            {
                // The selected background comes from the TabBGColor resource rather than a fixed
                // hex value. The cast throws if that key is absent.
                return IsSelected ?(Color)Application.Current.Resources["TabBGColor"]: Color.White;
            }
        }
        public Color IsDataPresentColor
        {
            get
            {
                return IsSelected? (Color)Application.Current.Resources["CalendarSelectionColor"]:(Color)Application.Current.Resources["TextColor"];
            }
        }
        public bool FrameIsVisible
        {
            get
            {
                // True only when a non-null list has at least one item.
                return DataList != null && DataList.Count!=0;
            }
        }
        public bool _IsSelected;
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                // Raises events for every selection-dependent property so the day cell restyles
                // immediately when picked or cleared.
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
                OnPropertyChanged("StackBgColor");
                OnPropertyChanged("IsDataPresentColor");
                OnPropertyChanged("FrameIsVisible");
            }
        }
    }

   public class WeekDataModel
   {
        public DateTime EventDate { get; set; }
        public string Title { get; set; }
        public string Detail { get; set; }
        /// <summary>
        /// Points are kept as text, so any arithmetic on them needs parsing first.
        /// </summary>
        public string TotalPoints { get; set; }
        public string Chapter { get; set; }
    }

    public class WeekModel<T>
    {
        public int Oredr { get; set; }
        public DayModel<T> Monday { get; set; }
        public DayModel<T> Tuesday { get; set; }
        public DayModel<T> Wednesday { get; set; }
        public DayModel<T> Thursday { get; set; }
        public DayModel<T> Friday { get; set; }
        public DayModel<T> Saturday { get; set; }
        public DayModel<T> Sunday { get; set; }
    }
}
