namespace WelviVan.Helpers
{
    /// <summary>
    /// BooleanValueConverter that gives the opposite of the bound bool.
    /// </summary>
    public class InverseBooleanValueConverter : BooleanValueConverter
    {
        public InverseBooleanValueConverter()
        {
            TrueValue = false;
            FalseValue = true;
        }
    }
}
