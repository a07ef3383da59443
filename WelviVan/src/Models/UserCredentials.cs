/*
 * Holds a user name and password and serializes them to JSON with Json.NET, using the property
 * names as keys.
 */
using Newtonsoft.Json;

namespace WelviVan.Models
{
    public class UserCredentials
    {
        public string UserName{ get; set; }
        public string Password { get; set; }


        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
