/*
 * Calendar models for activities. A week holds seven per-day models, and each day exposes its item
 * list plus selection-driven colors and a visibility flag. Bound views redraw through change
 * notifications.
 */
using WelviVan.ViewModels;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace WelviVan.Models
{
    public class ActivitiesWeekModel<T>
    {
        public int Oredr { get; set; }
        public ActivitiesDayModel<T> Monday { get; set; }
        public ActivitiesDayModel<T> Tuesday { get; set; }
        public ActivitiesDayModel<T> Wednesday { get; set; }
        public ActivitiesDayModel<T> Thursday { get; set; }
        public ActivitiesDayModel<T> Friday { get; set; }
        public ActivitiesDayModel<T> Saturday { get; set; }
        public ActivitiesDayModel<T> Sunday { get; set; }
    }
    public class ActivitiesDayModel<T> : BaseViewModel
    {
        public string DayName { get; set; }
        public DateTime SetDate { get; set; }
        public ObservableCollection<T> _DataList;
        public ObservableCollection<T> DataList
        {
            get => _DataList;
            set
            {
                // Setting the list also raises events for StackBgColor, IsDataPresentColor and
                // FrameIsVisible. Those are computed getters with no setters, so bound views
                // refresh them only on these notifications.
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
                return IsSelected ? Color.FromHex("#7A8EB8") : Color.White;
            }
        }
        public Color IsDataPresentColor
        {
            get
            {
                // Reads named colors from the application resource dictionary on every access. The
                // cast throws if a key is missing or holds a non-Color value.
                return IsSelected ? (Color)Application.Current.Resources["CalendarSelectionColor"] : (Color)Application.Current.Resources["TextColor"];
            }
        }
        public bool FrameIsVisible
        {
            get
            {
                // False for both a null list and an empty one, so a day without items shows no
                // frame.
                return DataList != null && DataList.Count != 0;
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
                // Selection drives both colors, so their change events are raised here alongside
                // IsSelected itself.
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
                OnPropertyChanged("StackBgColor");
                OnPropertyChanged("IsDataPresentColor");
                OnPropertyChanged("FrameIsVisible");
            }
        }
    }
}
