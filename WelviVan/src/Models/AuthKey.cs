/*
 * Holds a single static, mutable auth key string shared across the app.
 */
namespace WelviVan.Models
{
    public class AuthKey
    {
        public AuthKey()
        {
        }

        public static string ZENRETIXAuthKey = "YOUR_AUTH_KEY";
    }
}
