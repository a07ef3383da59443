/*
 * Holds a term's description, value and the selected term as plain strings.
 */
namespace WelviVan.Models
{
    public class TermItemsModel
    {
        public string TermCodeDesc { get; set; }
        public string TermCodeValue { get; set; }
        public string SelectedTerm { get; set; }
    }
}
