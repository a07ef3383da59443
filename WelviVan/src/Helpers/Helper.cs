/*
 * Declares an empty Helper class with only a default constructor.
 */
namespace WelviVan.Helpers
{
    public class Helper
    {
        public Helper()
        {
        }
    }
}
