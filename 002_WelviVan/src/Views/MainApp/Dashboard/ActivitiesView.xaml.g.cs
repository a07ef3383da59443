using System;
namespace WelviVan.Views.MainApp.Dashboard {
	
	
	public partial class ActivitiesView : global::WelviVan.Views.MainApp.Base.BaseContentPage {
		
		private WelviVan.Models.NavControlModel ToNavControlModel(WelviVan.Models.StudentsOfParent t) {
			return new WelviVan.Models.NavControlModel() {
				Title = string.Empty,
				Image = t.imageSource,
				Action = new Xamarin.Forms.Command<object>(x =>
				{
				    Navigation?.PushModalAsync(new Views.StudentData.StudentListView());
				}),
				ActionParam = t.StuRefNum
			};
		}
	}
}
