/*
 * Code-behind for a quick-links page whose data-taking constructor builds a QuickLinksViewModel
 * from this page and the given building data, then immediately runs its QuickLinksCommand.
 */
using WelviVan.Models;
using WelviVan.ViewModels.QuickLinks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelviVan.Views.MainApp.QuickLinks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuicLinkView
    {
        #region constructors
        public QuicLinkView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Returns null when BindingContext is not a QuickLinksViewModel, as after the
        /// parameterless constructor alone.
        /// </summary>
        public QuickLinksViewModel CurrentViewModel => BindingContext as QuickLinksViewModel;

        public QuicLinkView(BuildingDataCommon data)
            : this()
        {

            // Chaining to this() runs InitializeComponent before the view model is attached.
            BindingContext = new QuickLinksViewModel(this, data);
            (BindingContext as QuickLinksViewModel).QuickLinksCommand.Execute(null);

        }
        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection leaves no row highlighted and lets the same row be picked
            // again.
            listView.SelectedItem = null;
        }
        #endregion
    }
}
