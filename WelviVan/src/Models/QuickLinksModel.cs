/*
 * Holds a quick link's description plus its raw and formatted link strings.
 */
namespace WelviVan.Models
{
    public class QuickLinksModel
    {
        public string Description { get; set; }
        public string FormattedLinks { get; set; }
        public string Links { get; set; }
    }
}
