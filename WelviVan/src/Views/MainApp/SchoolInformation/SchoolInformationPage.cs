/*
 * Shows school information for one building record: the data constructor builds a
 * SchoolInformationViewModel from the page and the record, makes it the binding context, then runs
 * its load command, and CurrentViewModel reads that context back.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls.ListView.Commands;

using WelviVan.Models;
using WelviVan.ViewModels.SchoolInformation;

namespace WelviVan.Views.MainApp.SchoolInformation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SchoolInformationPage : Base.BaseContentPage
    {
        public SchoolInformationPage()
        {
            InitializeComponent();
        }

        #region -- public properties --

        public ViewModels.SchoolInformation.SchoolInformationViewModel CurrentViewModel
        {
            get
            {
                // The as-cast gives null instead of throwing when the binding context is another
                // type or none is set.
                return (BindingContext as ViewModels.SchoolInformation.SchoolInformationViewModel);
            }
        }

        #endregion

        public SchoolInformationPage(Models.BuildingDataCommon data) : this()
        {
            InitializeComponent();

            // Must be assigned before the next line, which reads the context back to run the load
            // command.
            BindingContext = new ViewModels.SchoolInformation.SchoolInformationViewModel(this, data);
            (BindingContext as ViewModels.SchoolInformation.SchoolInformationViewModel).LoadSchoolInformationCommand.Execute(null);
        }

    }
}
