namespace WelviVan.Droid.CustomControl
{
    /// <summary>
    /// The head's renderer for the shared CustomEntry. The phone draws every entry as text, so
    /// there is no native view to style and nothing to register.
    /// </summary>
    public class CustomEntryRenderer
    {
        /// <summary>
        /// Called from MainActivity at start-up, before the App is built.
        /// </summary>
        public static void InitRenderer()
        {
        }
    }
}
