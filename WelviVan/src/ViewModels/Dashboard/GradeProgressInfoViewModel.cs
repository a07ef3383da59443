/*
 * Wraps a grade's stored report HTML in a page for a web view and chooses between the report and a
 * no-data state. The constructor calls GetProgressReport without awaiting it. That method contains
 * no await, so it runs to completion before the constructor returns. On either path NoData and
 * IswebviewReport end up opposite to each other, and any exception leaves both false.
 */
using System;
using System.Threading.Tasks;
using WelviVan.Models;
using WelviVan.Services;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace WelviVan.ViewModels.Dashboard
{
    public class GradeProgressInfoViewModel : BaseViewModel
    {
        private string _CourceName;
        public string CourceName
        {
            get => _CourceName;
            set
            {
                _CourceName = value;
                OnPropertyChanged(nameof(CourceName));
            }
        }

        private HtmlWebViewSource _webviewReport;
        public HtmlWebViewSource webviewReport
        {
            get => _webviewReport;
            set
            {
                _webviewReport = value;
                OnPropertyChanged(nameof(webviewReport));
            }
        }

        private bool _NoData;
        public bool NoData
        {
            get => _NoData;
            set
            {
                _NoData = value;
                OnPropertyChanged(nameof(NoData));
            }
        }

        private bool _IswebviewReport;
        public bool IswebviewReport
        {
            get => _IswebviewReport;
            set
            {
                _IswebviewReport = value;
                OnPropertyChanged(nameof(IswebviewReport));
            }
        }

        public GradeProgressInfoViewModel(GradesModel gradesModel)
        {
            // The returned Task is discarded. Errors are caught inside the method, so nothing
            // surfaces to the caller.
            GetProgressReport(gradesModel);
        }
        public async Task GetProgressReport(GradesModel gradesModel)
        {
            try
            {
                UserDialogs.Instance.ShowLoading("Loading");

                // Set before the content check, so the title appears even without a report. A null
                // CourseInfo interpolates as empty, giving " Progress Report".
                CourceName = $"{gradesModel.CourseInfo} Progress Report";

                // Both the course text and the report HTML must be non-empty. The report fragment
                // is inserted unchanged inside a minimal body.
                if (!string.IsNullOrEmpty(gradesModel.CourseInfo) && !string.IsNullOrEmpty(gradesModel.reportHTML))
                {
                    webviewReport = new HtmlWebViewSource
                    {
                        Html = "<!DOCTYPE html><html><body>" + gradesModel.reportHTML + "</body></html>"
                    };
                    NoData = false;
                    IswebviewReport = true;

                }
                else
                {
                    NoData = true;
                    IswebviewReport = false;
                }
            }
            catch (Exception) { }
            finally
            {
                // The dialog is hidden whether the content was set or an exception was swallowed.
                // A null gradesModel throws at the title line and ends up here.
                UserDialogs.Instance.HideLoading();
            }
        }
    }
}
