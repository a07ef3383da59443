using Xamarin.Forms;

namespace WelviVan.Effects
{
    /// <summary>
    /// Routing effect; a platform effect exported under the same group and name must exist, or the
    /// effect does nothing there.
    /// </summary>
    public class TintEffect:RoutingEffect
    {
        public const string GroupName = "velreno";

        /// <summary>
        /// Resolves as "velreno.TintEffect"; renaming GroupName breaks the match with the platform
        /// side.
        /// </summary>
        public TintEffect() : base($"{GroupName}.TintEffect") { }

        public Color TintColor { get; set; }
    }
}
