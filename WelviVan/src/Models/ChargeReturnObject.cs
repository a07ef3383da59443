/*
 * Carries a charge result's status code, message and trasactionID as plain strings.
 */
namespace WelviVan.Models
{
    public class ChargeReturnObject
    {
        public string statusCode;
        public string message;
        public string trasactionID;
    }
}
