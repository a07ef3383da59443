/*
 * Wraps a StudentsOfParent record as a bindable, selectable list item with the same
 * selection-driven colors and icon as the school item. Unlike the school item it fetches nothing:
 * ImageSource reads the record's imageSource on each get and raises no change event. Setting
 * IsSelected notifies all five dependent properties.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace WelviVan.Models
{
    public class StudentItemModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Null after the parameterless constructor, in which case ImageSource and StudentName
        /// throw on read.
        /// </summary>
        public readonly StudentsOfParent Model;

        public StudentItemModel() { }

        public ImageSource ImageSource
        {
            get => Model.imageSource;
        }

        public StudentItemModel(StudentsOfParent student)
        {
            Model = student;
        }

        bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // The extra notifications let the dependent getters below be re-read after the
                // flag changes.
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedStateImageSource)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BackgroundColor)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectionIndicatorColor)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TextColor)));
            }
        }

        public string StudentName
        {
            // Joins the parts with single spaces, so an empty middle name leaves a double space:
            // "Ann", "", "Lee" gives "Ann  Lee". Null parts concatenate as empty.
            get => Model.FirstName + " " + Model.MiddleName + " " + Model.LastName;
        }

        public Color SelectionIndicatorColor
        {
            get
            {
                return (!IsSelected) ? (Color)Application.Current.Resources["SeparatorColor"] : (Color)Application.Current.Resources["TextColor"];
            }
        }

        public Color BackgroundColor
        {
            get
            {
                // Unselected items use BackgroundGray and selected items use orange; an absent key
                // throws.
                return (!IsSelected) ? (Color)Application.Current.Resources["BackgroundGray"] : (Color)Application.Current.Resources["orange"];
            }
        }

        public ImageSource SelectedStateImageSource
        {
            get
            {
                return (!IsSelected) ? ImageSource.FromFile("doneicon.png") : ImageSource.FromFile("doneicon.png");
            }
        }

        public Color TextColor
        {
            get
            {
                return (!IsSelected) ? (Color)Application.Current.Resources["DisabledTextColor"] : (Color)Application.Current.Resources["TextColor"];
            }
        }
    }
}
