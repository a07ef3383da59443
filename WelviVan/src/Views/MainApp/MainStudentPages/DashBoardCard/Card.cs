using System;
using Xamarin.Forms;

namespace WelviVan.Views.MainApp.MainStudentPages.DashBoardCard
{
    /// <summary>
    /// One dashboard card of the older dashboard: an event or a push notification (marked read
    /// by its DueDate text).
    /// </summary>
    public class Card
    {
        public DateTime DueDate { get; set; }
        public FormattedString Title { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public string ImageType { get; set; }
        public int eventID { get; set; }
    }
}
