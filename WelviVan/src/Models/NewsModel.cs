/*
 * Bindable news item whose read state drives a derived title label. Setting IsRead raises change
 * notifications for both IsRead and NewsTitle, so bound views refresh the label. The other
 * properties are plain auto-properties that raise no notifications.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace WelviVan.Models
{
    public class NewsModel : ViewModels.BaseViewModel
    {
        private bool isRead;
        public string StuRefNum { get; set; }
        public string CourseInfo { get; set; }
        public string TeacherName { get; set; }
        public string TeacherEmail { get; set; }
        public string ClassNews { get; set; }
        public DateTime PublishDate { get; set; }
        public string ImageType { get; set; }
        public ImageSource imageSource { get; set; }
        public bool IsNew { get; set; }
        public string NewsTitle
        {
            get
            {
                // Label shown while unread; only this branch has the leading space.
                string value = " UNREAD NEWS";
                if (isRead)
                {
                    value = "READ NEWS";
                }
                return value;
            }
        }
        public bool IsRead
        {
            get => this.isRead;
            set
            {
                // The equality guard skips notifications when the value is unchanged. NewsTitle is
                // raised too because its getter reads isRead.
                if (isRead != value)
                {
                    isRead = value;
                    OnPropertyChanged(nameof(IsRead));
                    OnPropertyChanged(nameof(NewsTitle));
                }
            }
        }

        public bool IsTeacherEmail
        {
            get => !string.IsNullOrEmpty(TeacherEmail);
        }
    }
}
