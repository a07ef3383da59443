/*
 * Shows and hides the shared "Loading..." dialog through Acr.UserDialogs; each ShowLoading needs a
 * matching HideLoading.
 */
using Acr.UserDialogs;
using WelviVan.Views.MainApp.Base;

namespace WelviVan.Helpers
{
    public class WaitingOverlay : BaseContentPage
    {
        public void ShowLoading()
        {
            UserDialogs.Instance.ShowLoading("Loading...");
        }
        public void HideLoading()
        {
            UserDialogs.Instance.HideLoading();
        }
    }
}
