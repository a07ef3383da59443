/*
 * Carries a header title and an icon flag as a single payload object.
 */
namespace WelviVan.Models
{
  public class MessagingCenterModel
   {
        public string HeaderTitle { get; set; }
    public bool IsIcon { get; set; }
  }
}
