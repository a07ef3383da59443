/*
 * Flat record describing one student for notification settings: identity, name parts, building and
 * grade numbers, an image source and an IsMember flag.
 */
using WelviVan.ViewModels;
using Xamarin.Forms;

namespace WelviVan.Models
{
    public class NotificationSettingModel
    {
        public string Id { get; set; }
        public string StudentName { get; set; }
        public ImageSource StudentImage { get; set; }
        /// <summary>
        /// StuRefNum is a long here, while NewsModel declares it as a string.
        /// </summary>
        public long StuRefNum { get; set; }
        public string StudentID { get; set; }
        public long DbBuildingNumber { get; set; }
        public long Grade { get; set; }
        public string StuRefBuilding { get; set; }
        public string StuRefBuildingGrade { get; set; }
        public string FullName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public bool IsMember { get; set; }
    }
}
