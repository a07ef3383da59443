/*
 * Builds the lunch accounts shown on a lunch balance page by asking a REST service for each
 * student's lunch data, formatting the balance and label text, and ordering the accounts with the
 * family account first. GetLunchList assigns the result through the LunchList setter, which raises
 * change notices for LunchList, AllowPayment and StudentImageVisible, and also stores it in
 * App.LunchList. NewLunchCommand opens a deposit page with the current list, so Navigation must be
 * set before it runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace WelviVan.ViewModels.Lunch
{
	public class LunchViewModel : BaseViewModel
	{
		private bool _StudentImageVisible;
		private ObservableCollection<Models.LunchModel> _LunchList = new ObservableCollection<Models.LunchModel>();
		private Xamarin.Forms.Command _NewLunchCommand;

		public LunchViewModel()
		{
			Title = "Lunch Balance";
		}

		public Xamarin.Forms.INavigation Navigation { get; set; }

		public ObservableCollection<Models.LunchModel> LunchList
		{
			get { return _LunchList; }
			set
			{
				_LunchList = value;
				OnPropertyChanged("LunchList");
				OnPropertyChanged("AllowPayment");
				OnPropertyChanged("StudentImageVisible");
			}
		}

		public bool StudentImageVisible
		{
			get { return _StudentImageVisible; }
			set { _StudentImageVisible = value; OnPropertyChanged("StudentImageVisible"); }
		}

		/// <summary>
		/// Uses the app resource "NavigationPrimary" while the student image is shown, otherwise a
		/// transparent border.
		/// </summary>
		public Xamarin.Forms.Color CircleImageBorderColor
		{
			get
			{
				if (StudentImageVisible)
					return (Xamarin.Forms.Color)App.Current.Resources["NavigationPrimary"];
				else
					return Xamarin.Forms.Color.Transparent;
			}
		}

		public async System.Threading.Tasks.Task GetLunchList()
		{
            // If an exception is thrown, the list is still assigned with whatever was added so
            // far. The early return for a null student collection skips the assignment and leaves
            // LunchList unchanged.
            ObservableCollection<Models.LunchModel> tempList = new ObservableCollection<Models.LunchModel>();
            try
			{
				if (App.pStudentsOfParent == null)
					return;

				Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
				Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
				ObservableCollection<Models.LunchModel> lunchModels = new ObservableCollection<Models.LunchModel>();
				foreach (var student in App.pStudentsOfParent)
				{
					var studentRef = student.StuRefNum.ToString();
					var builNum = student.DbBuildingNumber.ToString();
					// The request identifies the student, their building and the family.
					var ps = new List<KeyValuePair<string, string>>();
					ps.Add(new KeyValuePair<string, string>("StuRefNum", studentRef));
					ps.Add(new KeyValuePair<string, string>("bldgNum", builNum));
					ps.Add(new KeyValuePair<string, string>("FamRefNum", App.pFamRefNum));

					var rest = Xamarin.Forms.DependencyService.Resolve<Models.RESTModel>();
					var output = await rest.GetJSON<Models.LunchDataModel>("LoadFamilyLunchData", ps);
					// Defaults to "Error" when the response has no status code, so CheckStatus
					// always gets a string.
					var status = "Error";
					if (output.statusCode != null)
						status = output.statusCode.ToString();

					if (rest.CheckStatus(status))
					{
						if (output.dt_Data != null)
						{
							// Only the first returned row is used for each student.
							var lunchAccount = output.dt_Data[0];
							lunchAccount.StudentName = System.Convert.ToBoolean(lunchAccount.IsStudentAccount) ? student.FirstName + " Student Account" : App.familyName + " Family Account";
							lunchAccount.StudentImage = student.imageSource;
							var balance = System.Convert.ToDecimal(lunchAccount.LunchBalance);
							// For a negative balance, the minus sign goes before the currency
							// symbol; for example -12.50 becomes "-" plus the symbol plus "12.50".
							// Non-negative balances reuse the raw LunchBalance text.
							if(balance < 0)
							{
								balance *= -1;
								lunchAccount.AccountBalance = "-" + Resources.AppResources.DollarCurrency + balance.ToString();
							}
							else
							{
								lunchAccount.AccountBalance = Resources.AppResources.DollarCurrency + lunchAccount.LunchBalance;
							}
							lunchAccount.Detail = System.Convert.ToBoolean(lunchAccount.IsStudentAccount) ? "Student Lunch Account Balance" : "Family Lunch Account Balance";
							lunchAccount.DetailName = lunchAccount.StudentName + " - " + lunchAccount.Detail;

							// A student account covers only its own student. A family account
							// covers every student in App.SelectedStudents.
							lunchAccount.StuRefNumList = new List<Models.StuRefNumModel>();
							if (System.Convert.ToBoolean(lunchAccount.IsStudentAccount))
							{
								lunchAccount.StuRefNumList.Add(new Models.StuRefNumModel() { StuRefNum = lunchAccount.StuRefNum.ToString() });
							}
							else
							{
								lunchAccount.StuRefNumList.AddRange(App.SelectedStudents.Select(t => new Models.StuRefNumModel() { StuRefNum = t.StuRefNum.ToString() }));
							}

							lunchModels.Add(lunchAccount);
						}
					}
				}

				// Every student can return the same family account, so only the first one is kept.
				// The matching is text-based and case-insensitive, and rows whose flag is neither
				// "true" nor "false" are left out of the list.
				var parentLunch = lunchModels.Where(x => x.IsStudentAccount.ToLower() == "false").FirstOrDefault();
				if (parentLunch != null)
					tempList.Add(parentLunch);

				foreach(var studentAccount in lunchModels.Where(x => x.IsStudentAccount.ToLower() == "true"))
				{
					if (studentAccount != null)
						tempList.Add(studentAccount);
				}
			}
			catch (Exception) {}
			finally
			{
				Acr.UserDialogs.UserDialogs.Instance.HideLoading();
			}
			LunchList = tempList;
			App.LunchList = LunchList;
		}

		/// <summary>
		/// True when at least one account allows online payment; false for an empty list.
		/// </summary>
		public bool AllowPayment => LunchList.Any(t => Convert.ToBoolean(t.IsAllowOnlinePayment));

        public Xamarin.Forms.Command NewLunchCommand
        {
            // Created on first access and cached after that.
            get => _NewLunchCommand ?? (_NewLunchCommand = new Xamarin.Forms.Command(async () =>
                    {
                        try
                        {
                            await Navigation.PushModalAsync(new Xamarin.Forms.NavigationPage(new Views.MainApp.Lunch.NewLunchDepositView(LunchList)));
                        }
                        catch (Exception)
                        {
                        }
                    }));
        }
    }
}
