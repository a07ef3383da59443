using System.Threading.Tasks;

namespace WelviVan.Services
{
    /// <summary>
    /// Phone features behind App.PhoneFeatureService, implemented by each platform head.
    /// </summary>
    public interface ICommunicationServices
    {
        bool Email(string emailAddress);
        bool Browse(string websiteUrl);
        bool Call(string phoneNumber);
        Task<bool> OpenMap(string address);
    }
}
