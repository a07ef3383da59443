/*
 * Declares an empty helper class whose only member is a constructor that does nothing.
 */
using WelviVan.Models;
using System.Xml.Serialization;

namespace WelviVan.Helpers
{
    class Rest_Common
    {
        public Rest_Common()
        {

        }
    }

}
