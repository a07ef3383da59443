/*
 * Holds one student's lunch summary and chooses the breakfast or lunch menu address for that
 * student's building. The constructor copies name, detail and balance from the given LunchModel.
 * LoadData finds the student in App.pStudentsOfParent, then the student's building in
 * App.BuildingData, and passes the chosen address to the string overload of LoadData.
 */
using WelviVan.Models;
using WelviVan.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Lunch
{
    public class StudentLunchInfoViewModel : BaseViewModel
    {
        public readonly LunchModel LunchModel;
		public List<string> MenuItems = new List<string>() { "BREAKFAST", "LUNCH" };

		private string _AccountBalance;
		public StudentLunchInfoViewModel(LunchModel lunchModel)
        {
            LunchModel = lunchModel;
            // Detail is the student name and the model's detail text joined by one space.
            Detail = lunchModel.StudentName + " " + lunchModel.Detail;
            AccountBalance = lunchModel.AccountBalance;
        }
		public string AccountBalance {
			get { return _AccountBalance; }
			set { _AccountBalance = value; OnPropertyChanged("AccountBalance"); }
		}

		private string _Detail;
		public string Detail
		{
			get { return _Detail; }
			set { _Detail = value; OnPropertyChanged("Detail"); }
		}
		public string DataNotAvailable
		{
			get { return Resources.AppResources.Menuisnotavailable; }
		}
		public async Task LoadData(bool isBreakfast = false)
        {
            try
            {
                // Reference numbers are compared as strings; if no student or building matches,
                // build is null, and the exception this causes ends the method in the catch with
                // nothing loaded.
                var stu = App.pStudentsOfParent.FirstOrDefault(t => t.StuRefNum.ToString() == LunchModel.StuRefNum);
                var build = App.BuildingData.FirstOrDefault(t => t.BuildingNum == stu?.DbBuildingNumber);
                var URL = string.Empty;
                if (isBreakfast)
                {
                    // The building flag is read as an integer, then as a boolean, so 1 means the
                    // menu field is already a full address and 0 means it is a file name.
                    if (Convert.ToBoolean(Convert.ToInt32(build.IsBreakfastMenuURL)))
                    {
                        URL = build.BreakfastMenu;
                    }
                    else
                    {

                        // Only the file-name branches clear the four display flags before loading.
                        IsPdf = false;
                        IsWebPage = false;
                        IsImage = false;
                        IsNoFile = false;
                        URL = "https://" + Helpers.Settings.SiteUrlToken.ToString() + "/ZENRETIX/mobileFiles/" + build.BreakfastMenu;
                    }
                }
                else
                {
                    if (Convert.ToBoolean(Convert.ToInt32(build.IsLunchMenuURL)))
                    {
                        URL = build.LunchMenu;
                    }
                    else
                    {
                        IsPdf = false;
                        IsWebPage = false;
                        IsImage = false;
                        IsNoFile = false;
                        URL = "https://" + Helpers.Settings.SiteUrlToken.ToString() + "/ZENRETIX/mobileFiles/" + build.LunchMenu;
                    }
                }
                await LoadData(URL);
            }
            catch (Exception ex)
            {

            }
        }
    }
}
