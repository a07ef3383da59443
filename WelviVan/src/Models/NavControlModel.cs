using System.Windows.Input;
using Xamarin.Forms;

namespace WelviVan.Models
{
    /// <summary>
    /// One round button of the custom navigation bar; ActionParam is handed to Action.
    /// </summary>
    public class NavControlModel
    {
        public string Title { get; set; }
        public ImageSource Image { get; set; }
        public ICommand Action { get; set; }
        public object ActionParam { get; set; }
    }
}
