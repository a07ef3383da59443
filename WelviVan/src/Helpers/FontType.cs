namespace WelviVan.Helpers
{
    /// <summary>
    /// Font weights Styles.ZENRETIXFontFmailyRoboto knows.
    /// </summary>
    public static class FontType
    {
        public const int Regular = 400;
        public const int Medium = 500;
    }
}
